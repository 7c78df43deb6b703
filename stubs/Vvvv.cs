// Stand-in for vvvv's plugin libraries: vvvv, the host, is not rebuilt; only what the nodes and the example host use.
using System;
using System.Collections.Generic;

namespace VVVV.PluginInterfaces.V1
{
    public interface IPluginEvaluate { void Evaluate(int SpreadMax); }
}

namespace VVVV.PluginInterfaces.V2
{
    public class PluginInfoAttribute : Attribute
    {
        public string Name { get; set; }
        public string Category { get; set; }
        public string Version { get; set; }
        public string Help { get; set; }
        public string Tags { get; set; }
    }

    public abstract class PinAttribute : Attribute
    {
        protected PinAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public class InputAttribute : PinAttribute
    {
        public InputAttribute(string name) : base(name) { }
        public double DefaultValue { get; set; }
        public bool IsSingle { get; set; }
    }

    public class OutputAttribute : PinAttribute
    {
        public OutputAttribute(string name) : base(name) { }
    }

    public interface ISpread<T>
    {
        T this[int index] { get; set; }
        int SliceCount { get; set; }
    }

    // An index wraps around the slice count (an empty spread has none); resizing keeps the slices that stay.
    public class Spread<T> : ISpread<T>
    {
        readonly List<T> FSlices = new List<T>();

        public T this[int index]
        {
            get { return FSlices[index % FSlices.Count]; }
            set { FSlices[index % FSlices.Count] = value; }
        }

        public int SliceCount
        {
            get { return FSlices.Count; }
            set
            {
                if (value < FSlices.Count) FSlices.RemoveRange(value, FSlices.Count - value);
                var t = typeof(T);
                while (FSlices.Count < value)
                    FSlices.Add(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ISpread<>)
                        ? (T)Activator.CreateInstance(typeof(Spread<>).MakeGenericType(t.GetGenericArguments()))
                        : default(T));
            }
        }
    }
}

namespace VVVV.Core.Logging
{
    /// <summary>
    /// Declares no members here, unlike vvvv's ILogger, which declares logging methods.
    /// </summary>
    public interface ILogger { }
}

namespace VVVV.Utils.VMath
{
    /// <summary>
    /// Holds only the sixteen fields here, whereas vvvv's Matrix4x4 also provides constructors and
    /// operators.
    /// </summary>
    public struct Matrix4x4
    {
        public double m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44;
    }
}
