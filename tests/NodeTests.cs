/*
 * Drives nodes through Host the way the example does: create a node, set pins, evaluate it, then
 * read the outputs through dynamic. Line outputs are nested, indexed first by line and then by
 * step. A node keeps its state between Evaluate calls, which the feedback and frame-delay tests
 * rely on.
 */
using System;
using Xunit;

public class NodeTests
{
    /// <summary>
    /// Host.Set parses this back with double.Parse under the same culture.
    /// </summary>
    static readonly string Seed = (Math.PI / 2).ToString();

    [Fact]
    public void VectorFieldLinesTracesEveryLine()
    {
        // Coordinate Y has more slices than Coordinate X: both lines are traced.
        var node = Host.Create("VectorFieldLines");
        // Y has two slices and X and Z one each, so SpreadMax is 2 and X and Z wrap to their
        // single slice.
        Host.Set(node, $"Coordinate X={Seed};Coordinate Y={Seed},{Seed};Coordinate Z={Seed};Inner Frequency=1;Outer Frequency={Seed};Field Strength=10;Attraction=1;Line Length=2");
        Host.Evaluate(node);
        foreach (var axis in new[] { "X", "Y", "Z" })
            for (int j = 0; j < 2; j++)
                Assert.Equal(Math.PI / 2 + 1, (double)Host.Pin(node, "Output " + axis)[j][1], 12);
    }

    [Fact]
    public void TimeDampFeedsBackLastFrame()
    {
        var node = Host.Create("VectorFieldLines");
        Host.Set(node, "Coordinate X=1;Time Damp=1;Attraction=1;Line Length=2");
        Host.Evaluate(node);
        // The second evaluation gets no new Set, so it sees the first frame's result fed back.
        Host.Evaluate(node);
        Assert.Equal(2.0, (double)Host.Pin(node, "Output X")[0][1]);
    }

    [Fact]
    public void ShortLinesTraceNoStep()
    {
        var node = Host.Create("VectorFieldLines");
        Host.Set(node, "Coordinate X=3;Coordinate Y=1;Coordinate Z=1;Field Strength=10;Attraction=1;Line Length=1");
        Host.Evaluate(node);
        Assert.Equal(1, Host.Pin(node, "Output X")[0].SliceCount);
        Assert.Equal(3.0, (double)Host.Pin(node, "Output X")[0][0]);
        // Only Line Length changes; every other pin keeps the value from the first Set.
        Host.Set(node, "Line Length=0");
        Host.Evaluate(node);
        Assert.Equal(0, Host.Pin(node, "Output X")[0].SliceCount);
    }

    [Fact]
    public void FrameDelayHandsOutLastFrame()
    {
        var node = Host.Create("FrameDelay");
        // This frame's m43 is 3 and the next frame's m11 is 2. After the second evaluation, Output
        // holds the first matrix and tempbuffer holds the second.
        Host.Set(node, "Input=1 0 0 0 0 1 0 0 0 0 1 0 1 2 3 1");
        Host.Evaluate(node);
        Host.Set(node, "Input=2 0 0 0 0 2 0 0 0 0 2 0 0 0 0 1");
        Host.Evaluate(node);
        Assert.Equal(3.0, Host.Pin(node, "Output")[0].m43);
        Assert.Equal(2.0, Host.Pin(node, "tempbuffer")[0].m11);
    }
}
