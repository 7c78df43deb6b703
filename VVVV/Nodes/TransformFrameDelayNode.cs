/*
 * Delays each incoming matrix by one evaluation: every frame outputs the matrices received on the
 * previous frame, kept between frames in a second output spread.
 */
#region usings
using System.ComponentModel.Composition;
using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Core.Logging;
using VVVV.Utils.VMath;
#endregion usings

namespace VVVV.Nodes
{
  #region PluginInfo
  [PluginInfo(Name = "FrameDelay", 
              Category = "Transform",
              Help = "Basic template with one transform in/out",
              Tags = "matrix")]
  #endregion PluginInfo
	public class TransformFrameDelayNode: IPluginEvaluate
	{
		#region fields & pins
		
		[Input("Input")]
		ISpread<Matrix4x4> FInput;
		
		[Output("Output")]
    ISpread<Matrix4x4> FOutput;

    /// <summary>
    /// Stores last frame's input between evaluations, and as an output pin it is also visible
    /// downstream.
    /// </summary>
    [Output("tempbuffer")]
    ISpread<Matrix4x4> Fbuffer;

        [Import()]
		ILogger FLogger;
		#endregion fields & pins

		//called when data for any output pin is requested
		public void Evaluate(int SpreadMax)
		{
            FOutput.SliceCount = SpreadMax;
            Fbuffer.SliceCount = SpreadMax;
            for (int i = 0; i < SpreadMax; i++)
            {
                // Reading the buffer before overwriting it yields the previous frame's matrix;
                // swapping these lines would pass input through undelayed.
                FOutput[i] = Fbuffer[i];
                Fbuffer[i] = FInput[i];
            }
		}
	}
}
