using System;
using Renmevik.Model.Session;

namespace Renmevik.Model.LocalSession
{
    /// <summary>
    /// Implements functions to create instances of 
    /// classes used by a given library model to retrieve
    /// meta data about itself. Meta data about a library
    /// defines its structure (like channel lists, collection lists,
    /// collection structure e.g.) and contents (like keywords e.g.).
    /// The meta is at important during an online session to optimize
    /// query times and the load a client & server need to handle
    /// during session use.
    /// </summary>
    public class LibraryDataRetrieverFactory : ILibraryDataRetrieverFactory
    {
        /// <summary>
        /// Create a object used by a given library model to 
        /// retrieve a meta data list about its navigation path values.
        /// The meta is at important during an online session to optimize
        /// query times and the load a client & server need to handle
        /// during session use.
        /// </summary>
        /// <returns>A factory object to retrieve navigation group list</returns>
        public INavigationGroupListDataRetriever CreateNavigationGroupListDataRetriever()
        {
            return null;
        }

        /// <summary>
        /// Create a object used by a given library model to 
        /// retrieve a meta data list about its filter keywords.
        /// The meta is at important during an online session to optimize
        /// query times and the load a client & server need to handle
        /// during session use.
        /// </summary>
        /// <returns>A factory object to retrieve filter list</returns>
        public IFilterListDataRetriever CreateFilterListDataRetriever()
        {
            return new FilterListDataRetriever();
        }


        /// <summary>
        /// Create a object used by a given library model to 
        /// retrieve a meta data list about its channel lists (the list
        /// contains channels and channel groups).        
        /// The meta is at important during an online session to optimize
        /// query times and the load a client & server need to handle
        /// during session use.
        /// </summary>
        /// <returns>A factory object to retrieve channel list</returns>
        public IChannelListDataRetriever CreateChannelListDataRetriever()
        {

            throw new NotSupportedException("CreateChannelListDataRetriever not supported for Local session");
        }


        /// <summary>
        /// Create a object used by a given library model to 
        /// retrieve a meta data list about its collection lists (the list
        /// contains collections)        
        /// The meta is at important during an online session to optimize
        /// query times and the load a client & server need to handle
        /// during session use.
        /// </summary>
        /// <returns>A factory object to retrieve collection list</returns>
        public ICollectionListDataRetriever CreateCollectionListDataRetriever()
        {
            throw new NotSupportedException("CreateCollectionListDataRetriever not supported for Local session");
        }



        public IShareUrlDataRetriever CreateShareUrlDataRetriever()
        {
            throw new NotSupportedException("CreateShareUrlDataRetriever not supported for Local session");
        }


        public IChannelKeywordTemplateDataRetriever CreateChannelKeywordTemplateDataRetriever()
        {
            throw new NotSupportedException("CreateChannelKeywordTemplateDataRetriever not supported for Local session");
        }
    }
}
