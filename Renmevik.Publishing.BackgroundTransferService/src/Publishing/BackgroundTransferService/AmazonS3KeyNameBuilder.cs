using System;
using System.IO;
using Renmevik.Common;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Builds the root folder key name for Amazon S3 
    /// </summary>
    class AmazonS3KeyNameBuilder
    {
        private Guid m_docId = Guid.Empty;
        private string m_cloudBucketName = null;
        private string m_rootFolderName = null;

        /// <summary>
        /// .ctor - Create a key name builder corresponding to the given document id.
        /// </summary>
        /// <param name="documentGuid"></param>
        public AmazonS3KeyNameBuilder(Guid documentGuid, string cloudBucketName)
        {
            m_docId = documentGuid;
            m_cloudBucketName = cloudBucketName;
            m_rootFolderName = string.Empty;
        }

        /// <summary>
        /// .ctor 
        /// </summary>
        /// <param name="documentGuid"></param>
        /// <param name="rootFolderName"></param>
        public AmazonS3KeyNameBuilder(Guid documentGuid, string cloudBucketName, string rootFolderName)
        {
            m_docId = documentGuid;
            m_cloudBucketName = cloudBucketName;
            m_rootFolderName = rootFolderName;
        }

        /// <summary>
        /// Generates the root folder name corresponding to the given document id.
        /// Only generates if the remote folder is empty
        /// </summary>
        /// <returns></returns>
        public string CreateRootFolderName()
        {
            if (string.IsNullOrEmpty(m_rootFolderName) == false)
                return m_rootFolderName;    // A root folder name has already been provided..

            // The root folder name by construction doesn't contain any incorrect chars
            m_rootFolderName = string.Format("{0}_{1}_{2}",
                                Renmevik.Common.BaseXEncoding.EncodeToBase(m_docId, 62, true),
                                Renmevik.Common.BaseXEncoding.EncodeToBase(Guid.NewGuid(), 62, true),
                                DateTime.UtcNow.ToString("yyMMddHHmmssfff"));

            return m_rootFolderName;
        }

        /// <summary>
        /// Generates the key corresponding to the given file, using the rootfolder that was passed to us
        /// </summary>
        /// <param name="sourceFileName"></param>
        /// <returns></returns>
        public string GenerateCloudKeyForFile(string sourceFileName)
        {
            return ($"{m_rootFolderName}/{BaseXEncoding.EncodeToBase(Guid.NewGuid(), 62, true)}{Path.GetExtension(sourceFileName)}");
        }

        // The bucket name that Amazon is expecting as part of the request
        public string BucketName
        {
            get { return m_cloudBucketName; }
        }
    }
}
