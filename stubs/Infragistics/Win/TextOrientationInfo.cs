// Part of the Infragistics stand-in: text angle and flow direction (stored).
namespace Infragistics.Win
{
    public class TextOrientationInfo
    {
        public TextOrientationInfo(int degrees, TextFlowDirection flowDirection)
        {
            Degrees = degrees;
            FlowDirection = flowDirection;
        }

        public int Degrees { get; private set; }
        public TextFlowDirection FlowDirection { get; private set; }
    }
}
