/*
 * Applies seasonal decorations: at Start it checks whether now falls inside a yearly window given
 * by startTime and endTime, and if so gives every listed ball its item's decoration object.
 */
using UnityEngine;
using System;
using System.Globalization;

public class DateDecorateSystem : MonoBehaviour {
    [System.Serializable]
    public class DecorateItem {
        public ObjectData decorate;
        public CountryBallBase[] balls;
    }
    public string title;
    public string startTime;
    public string endTime;
    public DecorateItem[] list;
    void Start() {
        // The dates are month-day, whatever the device's culture.
        DateTime startDate = DateTime.Parse(startTime, CultureInfo.InvariantCulture);
        DateTime currentDate = DateTime.Now;
        // The end is pushed to the last second of its day, so the whole end day counts.
        DateTime endDate = DateTime.Parse(endTime, CultureInfo.InvariantCulture).AddDays(1).AddSeconds(-1);
        if (endDate < startDate) {
            endDate = endDate.AddYears(1);
        }

        bool isActive = false;
        if (startDate < currentDate && currentDate < endDate) {
            isActive = true;
        } else {
            // Retrying a year later catches windows spanning new year: for 12-20 to 01-05 the end
            // is moved to next year, so on 01-02 only the shifted current date lies between them.
            currentDate = currentDate.AddYears(1);
            if (startDate < currentDate && currentDate < endDate) {
                isActive = true;
            }
        }
        if (isActive) {
            foreach (DecorateItem item in list) {
                foreach (var ball in item.balls) {
                    ball.setObject(item.decorate);
                }
            }
            
        }
    }
}
