using System.Collections.Generic;

namespace Useful.Lib.Classes
{
    /// <summary>
    /// What every route and every BaseController call answers: the rows or objects in items, an
    /// error flag with its text, and the page count of a paged query.
    /// </summary>
    public class ServerResponse
    {
        public List<object> items = new List<object>();
        public bool isError;
        public string errorMessage = "";
        public bool ok;
        public string message = "";
        public int PagesQuantity;
    }

    /// <summary>
    /// Which page of a query to return, counting from 1.
    /// </summary>
    public class TopInformation
    {
        public int pageSize;
        public int pageNumber;
    }

    /// <summary>
    /// A search condition with one "?" placeholder per value in valores; an empty condition
    /// filters nothing.
    /// </summary>
    public class AutoSearchResult
    {
        public string condicion = "";
        public List<object> valores = new List<object>();
    }
}
