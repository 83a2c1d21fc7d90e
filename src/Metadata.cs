using System.Collections;

/// <summary>
/// What a popup is opened with: values by key. A missing key reads as null, so a popup can test
/// metadata["key"] != null for what is optional.
/// </summary>
public class Metadata : Hashtable
{
}
