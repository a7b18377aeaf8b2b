/*
 * Line pattern kinds; NotSet is 0, so it is the default value of an unassigned field.
 */
namespace QUADATO.Harness.MathLib.Styling
{
    public enum EPattern
    {
        NotSet,
        Solid, //"Volle Linie"
        SimpleDashed, //"Gestrichelte Linie"
        LongDashes, //"LangeStriche",
        LongDashesDoubleShortDash,//"Striche Doppelkurzstrich",
        DottedLine,
        DashesDots,
        DashesDoubleDot,
        DashesTrippleDot,
        DraftingCenterLine
    }
}
