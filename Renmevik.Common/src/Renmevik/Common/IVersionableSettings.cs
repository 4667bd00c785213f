namespace Renmevik.Common
{
    /// <summary>
    /// Settings that carry the version of their format and bring older ones up to date.
    /// </summary>
    public interface IVersionableSettings
    {
        string Version { get; set; }

        void Validate();
    }
}
