using System;
using Renmevik.Library.Base;

namespace Renmevik.Library.Web
{
    /// <summary>
    /// Builds the web addresses of the cloud library's items: the presenter page of an item names it
    /// by its content reference in the parameter CR, in the form that DCPReference(string) reads.
    /// </summary>
    public class WebLinkBuilder
    {
        public const string PresenterPath = "presenter/";
        private readonly Uri m_baseUrl;

        public WebLinkBuilder(string baseUrl)
        {
            m_baseUrl = new Uri(baseUrl);
        }

        public string BuildPresenterUrl(DCPReference reference)
        {
            return new Uri(m_baseUrl, PresenterPath + "?CR=" + reference).ToString();
        }
    }
}
