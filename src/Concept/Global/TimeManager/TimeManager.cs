/*
 * Supplies the current local date and time through ITimeManager, read from DateTime.Now.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Global.TimeManager
{
    [Brarorix.Injectro.Core.Singleton]
    public class TimeManager : MonoBehaviour, ITimeManager
    {
        public DateTime GetCurrentDateTime()
        {
            return DateTime.Now;
        }
    }
}
