using System;
using System.Globalization;
using UnityEngine;

namespace SELVILIN.Extensions
{
    /// <summary>
    /// A DateTime that Unity can serialize (it is stored as ticks). It is a class, so a date held in a
    /// collection can be changed in place through dateTime.
    /// </summary>
    [Serializable]
    public class SerializableDate
    {
        [SerializeField]
        private long _ticks;

        public DateTime dateTime
        {
            get { return new DateTime(_ticks); }
            set { _ticks = value.Ticks; }
        }

        public static implicit operator DateTime(SerializableDate pDate) => pDate.dateTime;

        public static implicit operator SerializableDate(DateTime pDate) => new SerializableDate { dateTime = pDate };

        public static SerializableDate operator +(SerializableDate pDate, TimeSpan pDuration) => pDate.dateTime + pDuration;

        /// <summary>
        /// The same text in every culture, e.g. "2023-06-14 12:00:00".
        /// </summary>
        public override string ToString() => dateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }
}
