/// <summary>
/// An option of a UISelector; Name is the text it shows.
/// </summary>
public interface IUISelectorOption
{
    string Name { get; }
}
