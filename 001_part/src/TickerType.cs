/// <summary>
/// Ticker directions CountUp and CountDown; CountUp, as 0, is the default.
/// </summary>
public enum TickerType{CountUp, CountDown};
