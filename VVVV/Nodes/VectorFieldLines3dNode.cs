/*
 * Traces 3D polylines through a sine-based vector field, one line per slice up to SpreadMax.
 * Evaluate gives each output line Line Length points and seeds point 0 from the coordinate inputs.
 * It then builds each later point from the point before it, calling vectorField once per axis. All
 * three axes share one formula and differ only in which other coordinates they pass and which
 * three phases they read.
 */
using System;
using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;

namespace VVVV.Nodes
{
    #region PluginInfo
    [PluginInfo(Name = "VectorFieldLines",
                Category = "3d",
                Version = "1.0",
                Help = "Basic template with one value in/out",
                Tags = "")]
    #endregion PluginInfo
    public class VectorFieldLines3dNode : IPluginEvaluate
    {
        #region fields & pins
        [Input("Coordinate X", DefaultValue = 0.0)]
        ISpread<double> FFixX;

        [Input("Coordinate Y", DefaultValue = 0.0)]
        ISpread<double> FFixY;

        [Input("Coordinate Z", DefaultValue = 0.0)]
        ISpread<double> FFixZ;

        /// <summary>
        /// Read as nine values: axis offset 0, 1 or 2 takes three consecutive phases starting at
        /// offset*3. Because indexing wraps, the single default phase 0 serves all nine.
        /// </summary>
        [Input("Phases", DefaultValue = 0.0)]
        ISpread<double> FPhases;

        [Input("Inner Frequency", IsSingle = true, DefaultValue = 5.0)]
        ISpread<double> FInnerFrequency;

        [Input("Outer Frequency", IsSingle = true, DefaultValue = 8.0)]
        ISpread<double> FOuterFrequency;

        /// <summary>
        /// With this default of 0, and with Time Damp and Attraction also 0, every point after the
        /// seed comes out as 0.
        /// </summary>
        [Input("Field Strength", IsSingle = true, DefaultValue = 0.0)]
        ISpread<double> FFieldStrength;

        [Input("Time Damp", IsSingle = true, DefaultValue = 0.0)]
        ISpread<double> FTimeDamp;

        [Input("Translation Damp", IsSingle = true, DefaultValue = 0.0)]
        ISpread<double> FTranslationDamp;

        [Input("Attraction", IsSingle = true, DefaultValue = 0.0)]
        ISpread<double> FAttraction;

        [Input("Line Length", IsSingle = true, DefaultValue = 0.0)]
        ISpread<int> FPoints;

        [Output("Output X")]
        ISpread<ISpread<double>> FOutputX;

        [Output("Output Y")]
        ISpread<ISpread<double>> FOutputY;

        [Output("Output Z")]
        ISpread<ISpread<double>> FOutputZ;
        #endregion fields & pins

        //called when data for any output pin is requested
        public void Evaluate(int SpreadMax)
        {
            FOutputX.SliceCount = SpreadMax;
            FOutputY.SliceCount = SpreadMax;
            FOutputZ.SliceCount = SpreadMax;

            for (int i = 0; i < SpreadMax; i++)
            {
                // Line Length defaults to 0: such a line stays empty, as it has no slice 0 to write,
                // and for lengths of 1 or less no steps are traced.
                FOutputX[i].SliceCount = FPoints[0];
                FOutputY[i].SliceCount = FPoints[0];
                FOutputZ[i].SliceCount = FPoints[0];
                if (FPoints[0] < 1) continue;
                FOutputX[i][0] = FFixX[i];
                FOutputY[i][0] = FFixY[i];
                FOutputZ[i][0] = FFixZ[i];
            }

            // Every output line is traced; inputs shorter than SpreadMax wrap.
            for (int j = 0; j < SpreadMax; j++)
            {
                // Each new point depends only on point i-1, so the three axis updates below can
                // run in any order within a step.
                for (int i = 1; i < FPoints[0]; i++)
                {
                    // The first argument is slot i's content before it is overwritten, so Time
                    // Damp scales whatever value that slot already held.
                    FOutputX[j][i] = vectorField(FOutputX[j][i], FOutputX[j][i - 1], FOutputY[j][i - 1], FOutputZ[j][i - 1], FInnerFrequency[0], FOuterFrequency[0], FFieldStrength[0], FPhases, 0, FTimeDamp[0], FAttraction[0]);
                    FOutputY[j][i] = vectorField(FOutputY[j][i], FOutputY[j][i - 1], FOutputZ[j][i - 1], FOutputX[j][i - 1], FInnerFrequency[0], FOuterFrequency[0], FFieldStrength[0], FPhases, 1, FTimeDamp[0], FAttraction[0]);
                    FOutputZ[j][i] = vectorField(FOutputZ[j][i], FOutputZ[j][i - 1], FOutputX[j][i - 1], FOutputY[j][i - 1], FInnerFrequency[0], FOuterFrequency[0], FFieldStrength[0], FPhases, 2, FTimeDamp[0], FAttraction[0]);

                }
            }
        }

        /// <summary>
        /// Returns x*tdamp + xOld*attraction plus a term whose size is at most |fieldStrength|*0.1,
        /// because the outer sine lies in [-1, 1]. Example: with previous point (0,0,0), attraction
        /// 1, tdamp 0 and phases 0, every sine is 0, so a line seeded at the origin stays there.
        /// </summary>
        private double vectorField(double x, double xOld, double y, double z, double innerFrequency, double outerFrequency, double fieldStrength, ISpread<double> phases, int offset, double tdamp, double attraction)
        {
            return x*tdamp + xOld * attraction + Math.Sin(Math.Sin(z*innerFrequency + phases[offset*3])*Math.Sin(y*innerFrequency + phases[1+offset * 3]) * outerFrequency + phases[2+offset * 3])*fieldStrength*0.1;
        }
    }
}
