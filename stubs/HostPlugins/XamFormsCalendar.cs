// Stands in for XamForms.Controls.Calendar: the Calendar view, its special dates and patterns, and the date-clicked event.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace XamForms.Controls
{
    public class Calendar : ContentView
    {
        public DateTime StartDate { get; set; } = DateTime.Today;
        public DateTime? MinDate { get; set; }
        public DateTime? MaxDate { get; set; }
        public DateTime? SelectedDate { get; set; }
        public List<SpecialDate> SpecialDates { get; set; } = new List<SpecialDate>();
        public DayOfWeek StartDay { get; set; } = DayOfWeek.Sunday;
        public int SelectedBorderWidth { get; set; } = 3;
        public Color DisabledBorderColor { get; set; } = Color.Default;

        public event EventHandler<DateTimeEventArgs> DateClicked;

        // Host hook: a tap on the day button of `date`. A day outside MinDate..MaxDate or a special date that is not
        // Selectable is disabled, as on the device: the tap does nothing and returns false. Otherwise SelectedDate is set,
        // DateClicked raised, and true returned.
        public bool SelectDate(DateTime date)
        {
            date = date.Date;
            if (MinDate.HasValue && date < MinDate.Value.Date) return false;
            if (MaxDate.HasValue && date > MaxDate.Value.Date) return false;
            if (SpecialDates != null && SpecialDates.Any(s => s.Date.Date == date && !s.Selectable)) return false;
            SelectedDate = date;
            DateClicked?.Invoke(this, new DateTimeEventArgs { DateTime = date });
            return true;
        }
    }

    public class CalendarButton : Button
    {
    }

    public class DateTimeEventArgs : EventArgs
    {
        public DateTime DateTime { get; set; }
    }

    public class SpecialDate
    {
        public SpecialDate(DateTime date) { Date = date; }
        public DateTime Date { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public bool Selectable { get; set; }
        public double FontSize { get; set; }
        public BackgroundPattern BackgroundPattern { get; set; }
    }

    public class BackgroundPattern
    {
        public BackgroundPattern(int column) { Columns = column; }
        public int Columns { get; set; }
        public List<Pattern> Pattern { get; set; }
    }

    public class Pattern
    {
        public float WidthPercent { get; set; }
        public float HightPercent { get; set; }
        public Color Color { get; set; }
        public string Text { get; set; }
        public float TextSize { get; set; }
        public TextAlign TextAlign { get; set; }
    }

    public enum TextAlign
    {
        Middle,
        CenterBottom,
        CenterRight,
    }
}
