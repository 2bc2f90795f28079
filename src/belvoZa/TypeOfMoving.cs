namespace belvoZa
{
    /// <summary>
    /// The axis of the current drag: none until the finger has moved far enough to choose one.
    /// </summary>
    public enum TypeOfMoving
    {
        None,
        Horizontal,
        Vertical
    }
}
