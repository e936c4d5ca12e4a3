/// <summary>
/// The input scheme, PC or TOUCH, with PC as the default value.
/// </summary>
public enum InputTypes{PC, TOUCH};
