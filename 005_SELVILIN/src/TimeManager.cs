using System;
using System.Collections.Generic;
using SELVILIN.Extensions;
using UnityEngine;
using UnityEngine.Events;
using SELVILIN.Async;

/// <summary>
/// Singleton game clock. Each tick adds TimeMultiplicator game seconds, then raises the period
/// events and any scheduled events that are due.
/// </summary>
public class TimeManager : MonoBehaviour
{
    /// <summary>
    /// Declaration order is not calendar order, so do not use the numeric values to step between
    /// seasons.
    /// </summary>
    public enum Seasons
    {
        Summer,
        Autumn,
        Spring,
        Winter
    };

    /// <summary>
    /// Set by the first instance to run Awake and cleared in its OnDestroy; later instances destroy
    /// their whole GameObject.
    /// </summary>
    public static TimeManager Instance;

    [Tooltip("The time is multiplicated by this factor")][SerializeField] private int TimeMultiplicator = 1;
    [Tooltip("Time in seconds low update functions will be call")][SerializeField]private float TimeLowUpdate = 1.0f;
    [Tooltip("Time in seconds medium update functions will be call")][SerializeField]private float TimeMediumUpdate = 0.75f;
    [Tooltip("Time in seconds high update functions will be call")][SerializeField]private float TimeHightUpdate = 0.5f;

    [Tooltip("The wold manager component")][ SerializeField] protected BaseWorldManager _worldManager;

    [Tooltip("The start game time")][SerializeField] protected SerializableDate GameTime;

    [Tooltip("Dictionnary who contain futur Events and date where they will be invoked")] [SerializeField] private DictionaryUnityEventDate EventsAtDate;

    [Tooltip("Events invoked every update of game time")] public UnityEvent<float> UpdateTimeEvent;
    [Tooltip("Events invoked each hours")]public UnityEvent<int> EndOfHourEvent;
    [Tooltip("Events invoked each minute")] public UnityEvent<int> EndOfMinuteEvent;
    [Tooltip("Events invoked at end of day")] public UnityEvent<int> EndOfDayEvent;
    [Tooltip("Events invoked at the end of month")] public UnityEvent<int> EndOfMonthEvent;
    [Tooltip("Events invoked at the end of season")] public UnityEvent EndOfSeasonEvent;
    [Tooltip("Events invoked each minute")] public UnityEvent<int> EndOfSecondEvent;

    private DateTime _lastHourDateTime;
    private DateTime _lastMinuteDateTime;
    private DateTime _lastSecondDateTime;

    private bool _canUpdateTime = true;
    private bool _timeLoopRunning;

    /// <summary>
    /// Fraction of the current season already elapsed. Each month offset counts the season days
    /// before that month, e.g. Summer on 5 July gives (10 + 5) / 94 ≈ 0.16.
    /// </summary>
    public float PercentageSeason
    {
        get
        {
            float doy = 0f;
            float endDay = 0f;

            switch (Season)
            {
                case Seasons.Spring:
                    endDay = 92;
                    switch (GameTime.dateTime.Month)
                    {
                        case 3:
                            return (GameTime.dateTime.Day - 19) / endDay;
                        case 4:
                            doy = 11f + 0f;
                            break;
                        case 5:
                            doy = 41f;
                            break;
                        case 6:
                            doy = 72f;
                            break;
                    }

                    return (doy + GameTime.dateTime.Day) / endDay;
                case Seasons.Summer:
                    endDay = 94; // 94 days between 21 06 and 23 09
                    switch (GameTime.dateTime.Month)
                    {
                        case 6:
                            return (GameTime.dateTime.Day - 20) / endDay;
                        case 7:
                            doy = 10f;
                            break;
                        case 8:
                            doy = 41f;
                            break;
                        case 9:
                            doy = 72f;
                            break;
                    }

                    return (doy + GameTime.dateTime.Day) / endDay;
                case Seasons.Autumn:
                    endDay = 89; // 89 days between 23 09 and 21 12
                    switch (GameTime.dateTime.Month)
                    {
                        case 9:
                            return (GameTime.dateTime.Day - 22) / endDay;
                        case 10:
                            doy = 8f;
                            break;
                        case 11:
                            doy = 39f;
                            break;
                        case 12:
                            doy = 69f;
                            break;
                    }

                    return (doy + GameTime.dateTime.Day) / endDay;
                default:
                    endDay = 89; // 89 days between 21 12 and 20 03
                    switch (GameTime.dateTime.Month)
                    {
                        case 12:
                            return (GameTime.dateTime.Day - 20) / endDay;
                        case 1:
                            doy = 11f;
                            break;
                        case 2:
                            doy = 42f;
                            break;
                        case 3:
                            doy = 70f;
                            break;
                    }

                    // In Winter only January to March reach this step; in leap years they get one
                    // extra day in both the count and the span.
                    if (DateTime.IsLeapYear(GameTime.dateTime.Year))
                    {
                        doy++;
                        endDay++;
                    }

                    return (doy + GameTime.dateTime.Day) / endDay;
            }
        }
    }

    /// <summary>
    /// Integer division happens before the float conversion: a multiplier of 60 gives 1440 ticks
    /// per game day, 7 gives 12342, and 0 throws DivideByZeroException.
    /// </summary>
    public float DayDuration => 86400 / TimeMultiplicator;

    public Seasons Season { get; private set; }
    public float LowUpdate => TimeLowUpdate;
    public float MediumUpdate => TimeMediumUpdate;
    public float HightUpdate => TimeHightUpdate;

    public int Multiplicator => TimeMultiplicator;

    public SerializableDate Time => GameTime;

    /// <summary>
    /// Seconds are ignored, so 14:30:45 gives 14.5.
    /// </summary>
    public float DecimalHour => Time.dateTime.Hour + (Time.dateTime.Minute/60f);
    public String Clock => GameTime.ToString();

    /// <summary>
    /// Only the first instance sets the season and starts with an empty schedule, so serialized
    /// scheduled events are discarded.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            EventsAtDate = new DictionaryUnityEventDate();
            if (GameTime == default(DateTime))
                GameTime = new DateTime(2023, 6, 14, 12, 0, 0);

            _lastHourDateTime = GameTime;
            _lastMinuteDateTime = GameTime;
            _lastSecondDateTime = GameTime;
            UpdateSeason();
        }
        else if (Instance != this)
        {
            Destroy(this.gameObject);
        }
    }


    /// <summary>
    /// Only the owning instance stops the loop and drops listeners, so a destroyed duplicate leaves
    /// the live clock untouched.
    /// </summary>
    private void OnDestroy()
    {
        if (Instance == this)
        {
            StopTime();
            UpdateTimeEvent.RemoveAllListeners();
            EndOfHourEvent.RemoveAllListeners();
            EndOfMinuteEvent.RemoveAllListeners();
            EndOfDayEvent.RemoveAllListeners();
            EndOfMonthEvent.RemoveAllListeners();
            EndOfSeasonEvent.RemoveAllListeners();
            EndOfSecondEvent.RemoveAllListeners();

            Instance = null;
        }
    }

    private void UpdateTime()
    {
        DateTime Tmp = GameTime;
        GameTime += new TimeSpan(0, 0, TimeMultiplicator);
        UpdateEvents(Tmp);
    }

    private void UpdateEvents(DateTime Tmp)
    {
        UpdateTimeEvent.Invoke(Tmp.Second);

        // Seconds compare with the previous tick, while minutes and hours compare with stored
        // markers so that they accumulate. With multiplier 1 the minute event fires every 60
        // ticks.
        if(SecondPassed(Tmp, GameTime))
        {
            EndOfSecondEvent.Invoke(GetElapsedSeconds());
            _lastSecondDateTime = GameTime.dateTime;
        }

        if (MinutePassed(_lastMinuteDateTime, GameTime))
        {
            // Counted from the last firing, and Convert.ToInt32 rounds halves to even: with
            // multiplier 90 each tick reports 1.5 minutes as 2.
            EndOfMinuteEvent.Invoke(GetElapsedMinutes());
            _lastMinuteDateTime = GameTime.dateTime;
        }

        if (HourPassed(_lastHourDateTime, GameTime))
        {
            EndOfHourEvent.Invoke(GetElapsedHours());
            _lastHourDateTime = GameTime.dateTime;
            _worldManager.SetTime(DecimalHour);
        }

        if (DayPassed(Tmp, GameTime))
        {
            EndOfDayEvent.Invoke(Tmp.Day);
            // The month check looks only at the new date, so a jump past the 1st does not raise it.
            if (GameTime.dateTime.Day == 1)
                EndOfMonthEvent.Invoke(Tmp.Month);
            // The season is worked out from the new date before the event, so a jump past a season
            // start raises it too.
            Seasons lSeason = Season;
            UpdateSeason();
            if (Season != lSeason)
                EndOfSeasonEvent.Invoke();
        }

        // The loop runs over a copy, so listeners may add, remove or reschedule entries. Due
        // entries are removed after it, unless a listener moved them to a later date.
        Dictionary<UnityEvent,SerializableDate> eventsToRemove = new Dictionary<UnityEvent, SerializableDate>();
        
        foreach (KeyValuePair<UnityEvent,SerializableDate> Entry in new List<KeyValuePair<UnityEvent,SerializableDate>>(EventsAtDate))
        {
            
            // Any entry at or before the new time fires once, so overdue entries still run after a
            // large jump.
            if (Entry.Value.dateTime <= GameTime)
            {
                Entry.Key.Invoke();
                eventsToRemove.Add(Entry.Key,Entry.Value);
            }       
        }

        foreach (KeyValuePair<UnityEvent,SerializableDate> entry in eventsToRemove)
        {
            if (entry.Value.dateTime <= GameTime)
                EventsAtDate.Remove(entry.Key);
        }
    }

    /// <summary>
    /// Seasons start on 20 March, 21 June, 23 September and 21 December; keep these in step with
    /// IsFirstDayOfSeason and PercentageSeason.
    /// </summary>
    private void UpdateSeason()
    {
        switch (GameTime.dateTime.Month)
        {
            case 1:
            case 2:
                Season = Seasons.Winter;
                break;
            case 3:
                if (GameTime.dateTime.Day < 20)
                    Season = Seasons.Winter;
                else
                    Season = Seasons.Spring;
                break;
            case 4:
            case 5:
                Season = Seasons.Spring;
                break;
            case 6:
                if (GameTime.dateTime.Day < 21)
                    Season = Seasons.Spring;
                else
                    Season = Seasons.Summer;
                break;
            case 7:
            case 8:
                Season = Seasons.Summer;
                break;
            case 9:
                if (GameTime.dateTime.Day < 23)
                    Season = Seasons.Summer;
                else
                    Season = Seasons.Autumn;
                break;
            case 10:
            case 11:
                Season = Seasons.Autumn;
                break;
            case 12:
                if (GameTime.dateTime.Day < 21)
                    Season = Seasons.Autumn;
                else
                    Season = Seasons.Winter;
                break;
            default:
                Season = Seasons.Winter;
                break;
        }
    }

    /// <summary>
    /// Add a new event which will be invoked at the Date parameter
    /// </summary>
    /// <param name="Event">Event to add</param>
    /// <param name="Date"> DateTime when Event will be invoked </param>
    public void AddEventAtDate(UnityEvent Event, DateTime Date)
    {
        // Past dates are dropped without notice; a date equal to now fires on the next update.
        if (Date >= GameTime)
            EventsAtDate.Add(Event,Date);
    }
    
    /// <summary>
    /// Add a new event which will be invoked at the GameTime + Duration parameter
    /// </summary>
    /// <param name="Event">Event to add</param>
    /// <param name="Duration"> Delay after which Event will be invoked </param>
    public void AddEventAtDuration(UnityEvent Event, TimeSpan Duration)
    {
        // Nothing checks for the past here, so a negative duration fires on the next update.
        EventsAtDate.Add(Event,GameTime.dateTime+Duration);
    }

    /// <summary>
    /// Modify the duration of an event in the futur, the event must be in the dictionnary Events at Dates 
    /// </summary>
    /// <param name="Event">Event to change the duration</param>
    /// <param name="Duration"> Value added to the old time to update it</param>
    public void ChangeEventDuration(UnityEvent Event, TimeSpan Duration)
    {
        if (EventsAtDate.ContainsKey(Event))
        {
            EventsAtDate[Event].dateTime += Duration;
        }
    }
    
    public void ChangeEventDate(UnityEvent Event, DateTime NewDate)
    {
        Debug.Log("Changing Event "+ Event + " new date " + NewDate.ToString());
        if (EventsAtDate.ContainsKey(Event))
        {
            EventsAtDate[Event].dateTime = NewDate;
        }
    }
    
    /// <summary>
    /// Remove an event from dictionnary of futur date, if the event doesn't exist the function do nothing
    /// </summary>
    /// <param name="Event"> Event to remove </param>
    public void RemoveEvent(UnityEvent Event)
    {
        EventsAtDate.Remove(Event);
    }

    public void SetTime(int pHours, int pMinutes, int pSeconds = 0)
    {
        DateTime Tmp = GameTime;
        DateTime newDate = new DateTime(GameTime.dateTime.Year, 
            GameTime.dateTime.Month, 
            GameTime.dateTime.Day, 
            pHours, 
            pMinutes,
            pSeconds);
        // An earlier target time moves to the next day: at 22:00, SetTime(6, 0) gives 06:00
        // tomorrow. Hours outside 0–23 make the DateTime constructor throw.
        GameTime.dateTime = newDate >= GameTime.dateTime ? newDate : newDate.AddDays(1);

        UpdateEvents(Tmp);
    }

    /// <summary>
    /// Returns a day-of-year number that is one higher in leap years, so Winter in 2024 gives 356.
    /// </summary>
    public static int FirstDayOfSeason(Seasons season, int year)
    {
        int day = 0;
        switch (season)
        {
            case Seasons.Spring:
                day = 79;
                break;
            case Seasons.Summer:
                day = 172;
                break;
            case Seasons.Autumn:
                day = 266;
                break;
            case Seasons.Winter:
                day = 355;
                break;
        }

        if (DateTime.IsLeapYear(year))
        {
            day++;
        }

        return day;
    }

    public static bool IsFirstDayOfSeason(DateTime date)
    {
        if (date.Month == 3 && date.Day == 20)
            return true;
        if (date.Month == 6 && date.Day == 21)
            return true;
        if (date.Month == 9 && date.Day == 23)
            return true;

        return date.Month == 12 && date.Day == 21;
    }
    
    /// <summary>
    /// Return true if a day has pass between date1 and date2, if DateOld > DateNew return false
    /// </summary>
    /// <param name="DateOld"> Date reference </param>
    /// <param name="DateNew"> Date to compare</param>
    public static bool DayPassed(DateTime DateOld, DateTime DateNew)
    {
        // Compares calendar days, not 24-hour spans, so 23:59 to 00:01 the next day counts.
        if(DateOld.Year == DateNew.Year)
            return DateOld.DayOfYear < DateNew.DayOfYear;
        else if (DateOld.Year < DateNew.Year)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Return true if a hour has pass between date1 and date2, if DateOld > DateNew return false
    /// </summary>
    /// <param name="DateOld"> Date reference </param>
    /// <param name="DateNew"> Date to compare</param>
    public static bool HourPassed(DateTime DateOld, DateTime DateNew)
    {
        TimeSpan tmp = DateNew - DateOld;
        // A tick is 100 ns, so this is one hour; a negative span never passes. The same holds for
        // the minute and second checks below.
        return tmp.Ticks >= 36000000000;
    }

    /// <summary>
    /// Return true if a minute has pass between date1 and date2, if DateOld > DateNew return false
    /// </summary>
    /// <param name="DateOld"> Date reference </param>
    /// <param name="DateNew"> Date to compare</param>
    public static bool MinutePassed(DateTime DateOld, DateTime DateNew)
    {
        TimeSpan tmp = DateNew - DateOld;
        return tmp.Ticks >= 600000000;
    }
    
    /// <summary>
    /// Return true if a second has pass between date1 and date2, if DateOld > DateNew return false
    /// </summary>
    /// <param name="DateOld"> Date reference </param>
    /// <param name="DateNew"> Date to compare</param>
    public static bool SecondPassed(DateTime DateOld, DateTime DateNew)
    {
        TimeSpan tmp = DateNew - DateOld;
        return tmp.Ticks >= 10000000;
    }

    public void AddTime(TimeSpan pDuration)
    {
        SerializableDate Tmp = GameTime;
        GameTime += pDuration;
        UpdateEvents(Tmp);
    }

    public void AddTime(int years)
    {
        SerializableDate Tmp = GameTime;
        // AddYears moves 29 February to 28 February when the target year is not a leap year.
        GameTime = GameTime.dateTime.AddYears(years);
        UpdateEvents(Tmp);
    }

    public int GetElapsedMinutes()
    {
        return Convert.ToInt32(GameTime.dateTime.Subtract(_lastMinuteDateTime).TotalMinutes);
    }
    
    public int GetElapsedHours()
    {
        return Convert.ToInt32(GameTime.dateTime.Subtract(_lastHourDateTime).TotalHours);
    }
    
    public int GetElapsedSeconds()
    {
        return Convert.ToInt32(GameTime.dateTime.Subtract(_lastSecondDateTime).TotalSeconds);
    }

    /// <summary>
    /// Active update of time each TimeUpdate seconds
    /// </summary>
    public async void ResumeTime()
    {
        _canUpdateTime = true;
        // A loop still waiting out its last tick carries on, so a Stop/Resume pair never runs two.
        if (_timeLoopRunning)
            return;
        _timeLoopRunning = true;
        while (_canUpdateTime)
        {
            UpdateTime();
            await AsyncUtility.WaitForSeconds(TimeLowUpdate);
        }
        _timeLoopRunning = false;
    }

    /// <summary>
    /// Stop update of time
    /// </summary>
    public void StopTime()
    {
        _canUpdateTime = false;
    }
}
