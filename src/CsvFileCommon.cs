 
/// <summary>
/// Represents common properties and methods for reading and writing csv files
/// </summary>
public abstract class CsvFileCommon
{
    /// <summary>
    /// Index 0 is the delimiter and index 1 the quote. Setting either property replaces that entry,
    /// so checks against this array follow the new characters. Each instance has its own array.
    /// </summary>
    protected char[] SpecialChars = new char[] { ',', '"', '\r', '\n' };
 
    /// <summary>
    /// Gets or sets the delimiter character
    /// </summary>
    public char Delimiter
    {
        get { return SpecialChars[DelimiterIndex]; }
        set { this.SpecialChars[DelimiterIndex] = value; }
    }
 
    /// <summary>
    /// Gets or sets the quote character
    /// </summary>
    public char Quote
    {
        get { return SpecialChars[QuoteIndex]; }
        set { this.SpecialChars[QuoteIndex] = value; }
    }
 
    private const int DelimiterIndex = 0;
    private const int QuoteIndex = 1;
}
