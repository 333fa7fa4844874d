/// <summary>
/// Bound to pages as "chromeBrowser".
/// </summary>
public class JsBrowserApi
{
}
