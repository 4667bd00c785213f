/*
 * Declares a publishing job exposing read-only automatic login info and a security token.
 */
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;

namespace Renmevik.Library.Publishing
{
    public interface ILoginJob : IPublishingJob
    {
        AutomaticLoginInfo AutomaticLoginInfo { get; }

        string SecurityToken { get; }
    }
}
