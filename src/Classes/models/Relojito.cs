/*
 * Counts elapsed seconds for binding. Start replaces any running System.Timers.Timer with a new
 * one that fires every 1000 ms and repeats, and each tick adds one second to Timer, which raises
 * its notification. Start does not reset the count, so calling it again resumes from the current
 * value. TimerStr is never updated by the ticks, and the two brushes start as black background and
 * white foreground.
 */
using System;
using System.Timers;
using System.Windows.Media;
using Useful.Lib.Classes;

namespace Talrolor.Classes.models
{
    public class Relojito : ChangeNotifier
    {
        private TimeSpan _Timer;
        public Timer timerClass;
        public TimeSpan Timer
        {
            get { return _Timer; }
            set { _Timer = value; OnPropertyChanged("Timer"); }
        }

        private string _TimerStr = "";
        public string TimerStr
        {
            get { return _TimerStr; }
            set { _TimerStr = value; OnPropertyChanged("TimerStr"); }
        }
        public void Start()
        {
            // Stopping the old timer keeps it from adding seconds alongside the new one, which
            // would advance the count twice per second.
            if (timerClass != null)
                timerClass.Stop();

            timerClass = new Timer();
            timerClass.Interval = 1000D;
            timerClass.Elapsed += OnSecondPassed;
            timerClass.AutoReset = true;
            timerClass.Start();
        }

        private void OnSecondPassed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread pool thread since no synchronizing object is set, so this
            // notification is raised off the calling thread.
            Timer = Timer.Add(TimeSpan.FromSeconds(1));
        }

        private SolidColorBrush _background = Brushes.Black;
        public SolidColorBrush background
        {
            get { return _background; }
            set { _background = value; OnPropertyChanged("background"); }
        }

        private SolidColorBrush _foreground = Brushes.White;
        public SolidColorBrush foreground
        {
            get { return _foreground; }
            set { _foreground = value; OnPropertyChanged("foreground"); }
        }
    }
}
