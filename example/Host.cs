// Does vvvv's part in its place: creates a node, fills its pins, evaluates it once a frame and shows its outputs.
using System;
using System.Linq;
using System.Reflection;
using VVVV.Nodes;
using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VMath;

public static class Host
{
    /// <summary>
    /// Finds the node's non-public instance fields that carry a PinAttribute. Inputs and outputs
    /// both match because both attributes derive from it. Every other method calls this again
    /// rather than caching the list.
    /// </summary>
    static FieldInfo[] Pins(object node) =>
        node.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.GetCustomAttribute<PinAttribute>() != null).ToArray();

    public static object Create(string name)
    {
        // Looks through the assembly that holds TransformFrameDelayNode for the type whose
        // PluginInfo Name equals the argument. Types without the attribute give null and never
        // match. Single throws if no type or more than one type matches.
        var type = typeof(TransformFrameDelayNode).Assembly.GetTypes().Single(t => t.GetCustomAttribute<PluginInfoAttribute>()?.Name == name);
        var node = Activator.CreateInstance(type);
        foreach (var f in Pins(node))
        {
            // Takes each pin field to be generic and uses its first type argument as the slice
            // type. A fresh Spread of that type is then stored in the field.
            var t = f.FieldType.GetGenericArguments()[0];
            dynamic spread = Activator.CreateInstance(typeof(Spread<>).MakeGenericType(t));
            var input = f.GetCustomAttribute<InputAttribute>();
            if (input != null)
            {
                // Inputs start with one slice and outputs with none. Only primitive slice types
                // take the attribute's DefaultValue; other slices keep what SliceCount filled in.
                spread.SliceCount = 1;
                if (t.IsPrimitive) spread[0] = (dynamic)Convert.ChangeType(input.DefaultValue, t);
            }
            f.SetValue(node, spread);
        }
        return node;
    }

    public static void Set(object node, string pins)
    {
        // Expects "Name=v1,v2;Name=v". For example, "Coordinate Y=1,2" gives two slices. Pins left
        // out keep their earlier slices, and an entry without '=' throws at parts[1].
        foreach (var pin in pins.Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = pin.Split('=');
            var values = parts[1].Split(',');
            dynamic spread = Pin(node, parts[0]);
            Type t = ((object)spread).GetType().GetGenericArguments()[0];
            // Resizes to the given number of values, so giving fewer values drops the slices
            // beyond them.
            spread.SliceCount = values.Length;
            for (int i = 0; i < values.Length; i++)
                spread[i] = (dynamic)Parse(values[i], t);
        }
    }

    static object Parse(string value, Type t)
    {
        // Non-matrix values are parsed as a culture-dependent double and then converted, so "2" on
        // an int pin gives 2.
        if (t != typeof(Matrix4x4)) return Convert.ChangeType(double.Parse(value), t);
        // The matrix is boxed so that each FieldInfo.SetValue writes into the same box. Passing an
        // unboxed struct would only change a temporary copy.
        object matrix = new Matrix4x4();
        // Assigns the space-separated numbers to the fields in the order reflection lists them.
        // Zip drops any extra numbers, and missing numbers leave fields at zero.
        foreach (var (f, number) in typeof(Matrix4x4).GetFields().Zip(value.Split(' ')))
            f.SetValue(matrix, double.Parse(number));
        return matrix;
    }

    /// <summary>
    /// Passes the largest input slice count as SpreadMax. With X at 1 slice and Y at 2, that gives
    /// 2. Max throws if the node has no inputs.
    /// </summary>
    public static void Evaluate(object node) =>
        ((IPluginEvaluate)node).Evaluate(Pins(node).Where(f => f.GetCustomAttribute<InputAttribute>() != null).Max(f => ((dynamic)f.GetValue(node)).SliceCount));

    public static dynamic Pin(object node, string name) =>
        Pins(node).Single(f => f.GetCustomAttribute<PinAttribute>().Name == name).GetValue(node);

    /// <summary>
    /// Prints nested double spreads and matrices as space-separated numbers and anything else with
    /// ToString.
    /// </summary>
    static string Text(object slice) =>
        slice is ISpread<double> line ? string.Join(" ", Enumerable.Range(0, line.SliceCount).Select(i => line[i]))
        : slice is Matrix4x4 ? string.Join(" ", typeof(Matrix4x4).GetFields().Select(f => f.GetValue(slice)))
        : slice.ToString();

    /// <summary>
    /// args[0] names the node, and each later argument holds one frame's pin settings. Frames are
    /// numbered from 1.
    /// </summary>
    public static void Main(string[] args)
    {
        var node = Create(args[0]);
        for (int frame = 1; frame < args.Length; frame++)
        {
            Set(node, args[frame]);
            Evaluate(node);
            Console.WriteLine("frame " + frame);
            foreach (var f in Pins(node).Where(f => f.GetCustomAttribute<OutputAttribute>() != null))
            {
                dynamic spread = f.GetValue(node);
                for (int i = 0; i < spread.SliceCount; i++)
                    Console.WriteLine($"{f.GetCustomAttribute<PinAttribute>().Name} [{i}] {Text(spread[i])}");
            }
        }
    }
}
