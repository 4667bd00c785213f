namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// Posted to the UI thread when an image request has been served.
    /// </summary>
    public delegate void GetImageParamsDelegate(GetImageParams getImageParams, bool succeeded);
}
