/// <summary>
/// Adds a typed Value to the members of its two inherited interfaces.
/// </summary>
internal interface IValueSource<T> : IValueSourceBase, IValueChangeSource
{
	T Value { get; }
}
