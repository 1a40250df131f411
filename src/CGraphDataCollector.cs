/*
 * Samples every card value of the given managers on a timer and keeps a growing series for each
 * value, for the graph window to read. A System.Threading.Timer with due time 0 takes the first
 * sample at once and then one every SamplePeriod_ms on a thread-pool thread. Each tick asks each
 * manager for its cards' samples and files them by card key and value id. A value is created the
 * first time its id is seen: the manager names it and it gets a color, a creation time and a
 * starting minimum and maximum. The getters and setters lock the same object the timer callback
 * locks, so readers never see a value while a point is being appended.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GraphLib;

namespace ObviVik
{
    /// <summary>
    /// Samples the values of the cards of its managers ten times a second and keeps them for the graph.
    /// </summary>
    public class CGraphDataCollector
    {
        /// <summary>
        /// Sampling period; FormGraph counts 10 samples a second.
        /// </summary>
        private const int SamplePeriod_ms = 100;

        /// <summary>
        /// Palette handed out in turn to the values of one card; the eleventh value of a card gets
        /// Blue again.
        /// </summary>
        private static readonly Color[] m_Colors = { Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Purple,
                                                     Color.Brown, Color.Teal, Color.Magenta, Color.Olive, Color.Navy };

        /// <summary>
        /// Series and display settings of one value of one card.
        /// </summary>
        private class CGraphValue
        {
            public string BaseName;
            public string ExtensionName;
            /// <summary>
            /// False until SetValueActive sets it, so a new value is not drawn.
            /// </summary>
            public bool Active;
            public Color GraphColor;
            public DateTime DateCreate;
            /// <summary>
            /// Smallest sample seen since the value was created, kept for scaling the graph.
            /// </summary>
            public Int32 Minimum;
            public Int32 Maximum;
            /// <summary>
            /// Point x is the sample's index in this list and y is the sampled value.
            /// </summary>
            public List<cPoint> Samples = new List<cPoint>();
        }

        /// <summary>
        /// Guards m_Values and every CGraphValue in it, shared between the timer thread and the
        /// callers of the public methods.
        /// </summary>
        private object m_Lock;
        private List<ICardDataCollecting> m_Managers;
        /// <summary>
        /// Card key, then value id. A SortedDictionary keeps the ids in ascending order for
        /// GetValueKeys.
        /// </summary>
        private Dictionary<CCardKey, SortedDictionary<Int32, CGraphValue>> m_Values;
        private System.Threading.Timer m_SampleTimer;

        public CGraphDataCollector(List<ICardDataCollecting> Managers)
        {
            m_Lock = new object();
            m_Managers = Managers;
            m_Values = new Dictionary<CCardKey, SortedDictionary<Int32, CGraphValue>>();
            // The collector starts sampling here, as soon as it is constructed.
            m_SampleTimer = new System.Threading.Timer(this.EventHandler_SampleTimer, null, 0, SamplePeriod_ms);
        }

        private void EventHandler_SampleTimer(object State)
        {
            lock (m_Lock)
            {
                foreach (ICardDataCollecting Manager in m_Managers)
                {
                    // The manager takes its own lock inside this one, so the collector's lock is
                    // always taken before a manager's on this path.
                    foreach (KeyValuePair<CCardKey, List<SGraphValueSample>> Card in Manager.GetAllCardsDataSample())
                    {
                        SortedDictionary<Int32, CGraphValue> Values;
                        // A card gets its entry at its first sample, so GetCardList lists only
                        // cards that have been sampled at least once.
                        if (!m_Values.TryGetValue(Card.Key, out Values))
                        {
                            Values = new SortedDictionary<Int32, CGraphValue>();
                            m_Values.Add(Card.Key, Values);
                        }
                        foreach (SGraphValueSample Sample in Card.Value)
                        {
                            CGraphValue Value;
                            if (!Values.TryGetValue(Sample.Id, out Value))
                            {
                                Value = new CGraphValue();
                                Value.BaseName = Manager.GetValueNameBaseById(Sample.Id);
                                Value.ExtensionName = Manager.GetValueNameExtById(Sample.Id);
                                // The color index is the number of values the card already has.
                                // The first value is Blue, the second Red, and the color repeats
                                // after ten values.
                                Value.GraphColor = m_Colors[Values.Count % m_Colors.Length];
                                Value.DateCreate = DateTime.Now;
                                // Minimum and maximum start at the first sample, so the Min and
                                // Max below do not compare against 0.
                                Value.Minimum = Sample.Value;
                                Value.Maximum = Sample.Value;
                                Values.Add(Sample.Id, Value);
                            }
                            Value.Minimum = Math.Min(Value.Minimum, Sample.Value);
                            Value.Maximum = Math.Max(Value.Maximum, Sample.Value);
                            cPoint Point;
                            // x is the count before the add, so the points get x = 0, 1, 2 and so
                            // on. At one sample per period, x = 50 is the 51st tick since the
                            // value appeared.
                            Point.x = Value.Samples.Count;
                            Point.y = Sample.Value;
                            Value.Samples.Add(Point);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The caller must hold m_Lock. An unknown card or value id gives a new CGraphValue that is
        /// not stored, so getters return default values and setters change nothing kept.
        /// </summary>
        private CGraphValue GetValue_UnSafe(CCardKey Card, Int32 ValueKey)
        {
            SortedDictionary<Int32, CGraphValue> Values;
            CGraphValue Value = null;
            if (m_Values.TryGetValue(Card, out Values))
            {
                Values.TryGetValue(ValueKey, out Value);
            }
            return Value ?? new CGraphValue();
        }

        /// <summary>
        /// Runs the read delegate under the lock, so what it copies is consistent with one tick of
        /// the timer.
        /// </summary>
        private T ReadValue<T>(CCardKey Card, Int32 ValueKey, Func<CGraphValue, T> Read)
        {
            lock (m_Lock)
            {
                return Read(GetValue_UnSafe(Card, ValueKey));
            }
        }

        public List<CCardKey> GetCardList()
        {
            lock (m_Lock)
            {
                // The list is a copy, so the caller can iterate it while sampling goes on.
                return m_Values.Keys.ToList();
            }
        }

        public List<Int32> GetValueKeys(CCardKey Card)
        {
            lock (m_Lock)
            {
                SortedDictionary<Int32, CGraphValue> Values;
                // Gives an empty list for a card that has no samples yet. Otherwise the ids come
                // in ascending order.
                return m_Values.TryGetValue(Card, out Values) ? Values.Keys.ToList() : new List<Int32>();
            }
        }

        public string GetValueBaseName(CCardKey Card, Int32 ValueKey)
        {
            return ReadValue(Card, ValueKey, Value => Value.BaseName);
        }

        public string GetValueExtensionName(CCardKey Card, Int32 ValueKey)
        {
            return ReadValue(Card, ValueKey, Value => Value.ExtensionName);
        }

        /// <summary>
        /// Whether the graph draws the value; a value is not drawn until the user checks it.
        /// </summary>
        public bool IsValueActive(CCardKey Card, Int32 ValueKey)
        {
            return ReadValue(Card, ValueKey, Value => Value.Active);
        }

        public void SetValueActive(CCardKey Card, Int32 ValueKey, bool Active)
        {
            lock (m_Lock)
            {
                // A value that is not yet collected is not stored, so the setting is lost.
                GetValue_UnSafe(Card, ValueKey).Active = Active;
            }
        }

        public Color GetValueGraphColor(CCardKey Card, Int32 ValueKey)
        {
            return ReadValue(Card, ValueKey, Value => Value.GraphColor);
        }

        public void SetValueGraphColor(CCardKey Card, Int32 ValueKey, Color GraphColor)
        {
            lock (m_Lock)
            {
                GetValue_UnSafe(Card, ValueKey).GraphColor = GraphColor;
            }
        }

        public cPoint[] GetValueSamples(CCardKey Card, Int32 ValueKey)
        {
            // Copies the points inside the lock, so the array stays fixed while the timer keeps
            // appending.
            return ReadValue(Card, ValueKey, Value => Value.Samples.ToArray());
        }

        public Int32 GetMinimalValue(CCardKey Card, Int32 ValueKey)
        {
            // Returns 0 for an unknown value, because the placeholder has default fields.
            return ReadValue(Card, ValueKey, Value => Value.Minimum);
        }

        public Int32 GetMaximalValue(CCardKey Card, Int32 ValueKey)
        {
            return ReadValue(Card, ValueKey, Value => Value.Maximum);
        }

        public DateTime GetDateCreate(CCardKey Card, Int32 ValueKey)
        {
            // Time the value first appeared; an unknown value gives default(DateTime).
            return ReadValue(Card, ValueKey, Value => Value.DateCreate);
        }
    }
}
