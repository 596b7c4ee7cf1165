// Stand-in for the X-Series analyzer platform: the data dictionary and its parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Agilent.SA.Serialize;

namespace Agilent.SA.Serialize
{
    /// <summary>
    /// Which save, recall and preset operations a parameter takes part in.
    /// </summary>
    [Flags]
    public enum SaveRecallType
    {
        None = 0,
        FactoryPreset = 1
    }
}

namespace Keysight.SA.Data
{
    /// <summary>
    /// The data dictionary: string key to object.
    /// </summary>
    public interface IDataDictionary : IDictionary<string, object>
    {
        T SafeGet<T>(string key);
        T SafeGetValue<T>(string key);
    }

    /// <summary>
    /// What every parameter has, whatever the type of its value.
    /// </summary>
    public interface IParameter
    {
        string Key { get; set; }
        bool Enabled { get; set; }
        SaveRecallType SaveRecallType { get; set; }
        object ObjectValue { get; set; }

        /// <summary>
        /// Raised when the value or the Enabled state changes.
        /// </summary>
        event EventHandler Changed;

        void SetDefault();

        /// <summary>
        /// Sets the value from SCPI text; false when the parameter can't take it.
        /// </summary>
        bool Parse(string text);

        /// <summary>
        /// The value as a SCPI query answers it.
        /// </summary>
        string Format();
    }

    public interface IBooleanParameter : IParameter
    {
        bool Value { get; set; }
    }

    public interface IOnOffParameter : IBooleanParameter
    {
    }

    public interface IIntParameter : IParameter
    {
        int Value { get; set; }
        int MinValue { get; set; }
        int MaxValue { get; set; }
    }

    public interface IDoubleParameter : IParameter
    {
        double Value { get; set; }
    }

    public interface IRelativeAmplitudeParameter : IDoubleParameter
    {
    }

    public interface IEnumParameter : IParameter
    {
        object Value { get; set; }
        object DefaultValue { get; set; }
        string DisabledErrorMessage { get; set; }
        IFormatProvider FormatProvider { get; set; }
        bool WrapAround { get; set; }
    }

    public interface IEnumParameter<T> : IEnumParameter
    {
        new T Value { get; set; }
    }

    /// <summary>
    /// The common part of the parameters: value, default, Enabled and the change event.
    /// </summary>
    public abstract class Parameter<T> : IParameter
    {
        private T m_value;
        private bool m_enabled = true;

        protected Parameter(string key, T defaultValue)
        {
            Key = key;
            DefaultValue = defaultValue;
            m_value = defaultValue;
            SaveRecallType = SaveRecallType.FactoryPreset;
        }

        public event EventHandler Changed;

        public string Key { get; set; }
        public T DefaultValue { get; set; }
        public SaveRecallType SaveRecallType { get; set; }

        public T Value
        {
            get { return m_value; }
            set
            {
                T coerced = Coerce(value);
                if (!Equals(coerced, m_value))
                {
                    m_value = coerced;
                    Changed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool Enabled
        {
            get { return m_enabled; }
            set
            {
                if (value != m_enabled)
                {
                    m_enabled = value;
                    Changed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public object ObjectValue
        {
            get { return m_value; }
            set { Value = (T)value; }
        }

        public void SetDefault()
        {
            Value = DefaultValue;
        }

        public bool Parse(string text)
        {
            object value = null;
            double number;
            if (typeof(T).IsEnum)
            {
                value = Enum.GetNames(typeof(T)).Where(n => string.Equals(n, text, StringComparison.OrdinalIgnoreCase))
                    .Select(n => Enum.Parse(typeof(T), n)).FirstOrDefault();
            }
            else if (typeof(T) == typeof(bool))
            {
                string upper = text.ToUpperInvariant();
                value = upper == "ON" || upper == "1" ? true : upper == "OFF" || upper == "0" ? (object)false : null;
            }
            else if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                value = typeof(T) == typeof(int) ? (object)(int)Math.Round(number) : number;
            }
            if (value == null)
            {
                return false;
            }
            Value = (T)value;
            return true;
        }

        public string Format()
        {
            object value = m_value;
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            if (value is double)
            {
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture).ToUpperInvariant();
        }

        /// <summary>
        /// The value as a soft key shows it.
        /// </summary>
        public override string ToString()
        {
            return m_value is bool ? ((bool)(object)m_value ? "On" : "Off") : Convert.ToString(m_value, CultureInfo.InvariantCulture);
        }

        protected virtual T Coerce(T value)
        {
            return value;
        }
    }

    public class EnumParameter<T> : Parameter<T>, IEnumParameter<T>
    {
        public EnumParameter(bool enabled, IFormatProvider formatProvider)
            : base(null, default(T))
        {
            Enabled = enabled;
            FormatProvider = formatProvider;
        }

        public string DisabledErrorMessage { get; set; }
        public IFormatProvider FormatProvider { get; set; }
        public bool WrapAround { get; set; }

        object IEnumParameter.Value
        {
            get { return Value; }
            set { Value = (T)value; }
        }

        object IEnumParameter.DefaultValue
        {
            get { return DefaultValue; }
            set { DefaultValue = (T)value; }
        }
    }

    /// <summary>
    /// A command without a value, such as Preselector Center.
    /// </summary>
    public class ImmediateAction
    {
        public event EventHandler Executed;

        public void Execute()
        {
            Executed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Agilent.SA.Data
{
    using Keysight.SA.Data;

    public class DataDictionary : Dictionary<string, object>, IDataDictionary
    {
        public T SafeGet<T>(string key)
        {
            object value;
            return TryGetValue(key, out value) && value is T ? (T)value : default(T);
        }

        public T SafeGetValue<T>(string key)
        {
            return SafeGet<T>(key);
        }
    }

    public class BooleanParameter : Parameter<bool>, IOnOffParameter
    {
        public BooleanParameter(string key, bool defaultValue)
            : base(key, defaultValue)
        {
        }
    }

    public class IntParameter : Parameter<int>, IIntParameter
    {
        public IntParameter(string key, int defaultValue, int minValue, int maxValue)
            : base(key, defaultValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public int MinValue { get; set; }
        public int MaxValue { get; set; }

        protected override int Coerce(int value)
        {
            return Math.Max(MinValue, Math.Min(MaxValue, value));
        }
    }

    public class DoubleParameter : Parameter<double>, IRelativeAmplitudeParameter
    {
        private static readonly string[] s_prefixes = { "", "k", "M", "G" };

        public DoubleParameter(string key, double defaultValue, string unit = null)
            : base(key, defaultValue)
        {
            Unit = unit;
        }

        public string Unit { get; }

        /// <summary>
        /// The value with its unit and an engineering prefix, such as 935.2 MHz.
        /// </summary>
        public override string ToString()
        {
            if (Unit == null)
            {
                return base.ToString();
            }
            double value = Value;
            int prefix = 0;
            while (Math.Abs(value) >= 1000 && prefix < s_prefixes.Length - 1)
            {
                value /= 1000;
                prefix++;
            }
            return value.ToString("0.######", CultureInfo.InvariantCulture) + " " + s_prefixes[prefix] + Unit;
        }
    }
}
