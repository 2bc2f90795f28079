namespace belvoZa
{
    /// <summary>
    /// Where a cell that has left its line through a trigger is put back: the end of the line that
    /// the name says.
    /// </summary>
    public enum ReplacePlace
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
