-- Schema of the database that the program creates beside itself on first start.
CREATE TABLE Ciudades (ID INTEGER PRIMARY KEY AUTOINCREMENT, cod INTEGER, cod_descripcion TEXT, pcia_descripcion TEXT);
CREATE TABLE Categorias (ID INTEGER PRIMARY KEY AUTOINCREMENT, Descripcion TEXT);
CREATE TABLE Personas (ID INTEGER PRIMARY KEY AUTOINCREMENT, Documento INTEGER, NombreApellido TEXT, Telefono TEXT, DireccionEmail TEXT, Origen TEXT, Sex TEXT, Nacimiento DATETIME);
CREATE TABLE Evento (ID INTEGER PRIMARY KEY AUTOINCREMENT, Fecha DATETIME, Descripcion TEXT, CodigoPostal INTEGER, Fecha_Fin DATETIME, Abierto BOOLEAN, Fecha_Inicio TEXT, CurrentNumero INTEGER, Origen TEXT);
CREATE TABLE Evento_Kms (ID INTEGER PRIMARY KEY AUTOINCREMENT, Fk_Evento INTEGER, KM INTEGER, Tiempo DATETIME, FechaInicio DATETIME, FechaFin DATETIME, FinEstimado DATETIME, KmStatus INTEGER);
CREATE TABLE EventoNumeros (ID INTEGER PRIMARY KEY AUTOINCREMENT, Fk_Evento INTEGER, Fk_Persona INTEGER, Numero INTEGER, Inicio DATETIME, Fin DATETIME, Tiempo DATETIME, Km INTEGER, Posicion INTEGER, Fk_Categoria INTEGER, FK_Equipo INTEGER, PosGen INTEGER);
CREATE TABLE Equipo (ID INTEGER PRIMARY KEY AUTOINCREMENT, Descripcion TEXT);
CREATE TABLE Parciales (ID INTEGER PRIMARY KEY AUTOINCREMENT, Fk_EventoNumero INTEGER, TiempoCheck DATETIME);

-- The five categories that the spreadsheet import maps age ranges to.
INSERT INTO Categorias (ID, Descripcion) VALUES (1, 'Hasta 29');
INSERT INTO Categorias (ID, Descripcion) VALUES (2, '30 a 39');
INSERT INTO Categorias (ID, Descripcion) VALUES (3, '40 a 49');
INSERT INTO Categorias (ID, Descripcion) VALUES (4, '50 a 59');
INSERT INTO Categorias (ID, Descripcion) VALUES (5, '60 y más');

INSERT INTO Ciudades (cod, cod_descripcion, pcia_descripcion) VALUES (2000, 'Rosario', 'Santa Fe');
INSERT INTO Ciudades (cod, cod_descripcion, pcia_descripcion) VALUES (3000, 'Santa Fe', 'Santa Fe');
INSERT INTO Ciudades (cod, cod_descripcion, pcia_descripcion) VALUES (2300, 'Rafaela', 'Santa Fe');
INSERT INTO Ciudades (cod, cod_descripcion, pcia_descripcion) VALUES (5000, 'Córdoba', 'Córdoba');
INSERT INTO Ciudades (cod, cod_descripcion, pcia_descripcion) VALUES (1900, 'La Plata', 'Buenos Aires');
INSERT INTO Ciudades (cod, cod_descripcion, pcia_descripcion) VALUES (7600, 'Mar del Plata', 'Buenos Aires');
INSERT INTO Ciudades (cod, cod_descripcion, pcia_descripcion) VALUES (5500, 'Mendoza', 'Mendoza');
INSERT INTO Ciudades (cod, cod_descripcion, pcia_descripcion) VALUES (3100, 'Paraná', 'Entre Ríos');
INSERT INTO Ciudades (cod, cod_descripcion, pcia_descripcion) VALUES (4000, 'San Miguel de Tucumán', 'Tucumán');
INSERT INTO Ciudades (cod, cod_descripcion, pcia_descripcion) VALUES (4400, 'Salta', 'Salta');
INSERT INTO Ciudades (cod, cod_descripcion, pcia_descripcion) VALUES (8300, 'Neuquén', 'Neuquén');
