/// <summary>
/// Declares two callback signatures, one taking a CEvent argument and one taking none.
/// </summary>
public delegate void DataEventHandlerFunction(CEvent e);

public delegate void EventHandlerFunction();
