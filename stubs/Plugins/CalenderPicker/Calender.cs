// Stand-in for the date picker plugin's popup (CalenderPicker.Calender): ShowDatePicker opens it for dates up to
// maxDate (and from minDate); the host picks a day with Pick or closes it with Cancel, and the callback gets the
// date with true for a pick, false for a cancel. The popup closes itself either way.
using System;
using UnityEngine;

namespace CalenderPicker
{
    public class Calender : MonoBehaviour
    {
        DateTime maxDate;
        DateTime? minDate;
        Action<DateTime, bool> callBack;

        public void ShowDatePicker(DateTime maxDate, Action<DateTime, bool> callBack, DateTime? minDate = null)
        {
            this.maxDate = maxDate;
            this.minDate = minDate;
            this.callBack = callBack;
        }

        public void Pick(DateTime date)
        {
            if (date.Date > maxDate.Date || (minDate != null && date.Date < minDate.Value.Date)) return;
            Close(date.Date, true);
        }

        public void Cancel() => Close(maxDate, false);

        void Close(DateTime date, bool isSuccess)
        {
            Destroy(gameObject);
            callBack(date, isSuccess);
        }
    }
}
