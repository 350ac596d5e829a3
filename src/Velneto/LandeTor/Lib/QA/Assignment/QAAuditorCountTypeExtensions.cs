namespace Velneto.LandeTor.Lib.QA.Assignment
{
    public static class QAAuditorCountTypeExtensions
    {
        /// <summary>
        /// 1, 2 and 3 give One, Two and Three; anything else gives None.
        /// </summary>
        public static QAAuditorCountType NumberToAuditorCountType(this int aCount)
        {
            return aCount >= 1 && aCount <= 3 ? (QAAuditorCountType)aCount : QAAuditorCountType.None;
        }
    }
}
