namespace AlriDex.Revit.Unit.Model
{
    public enum SpecTypeKeys
    {
        None,
        Length,
        Area,
        Volume,
    }
}
