using System;
using System.Net;
using Amazon;

namespace Renmevik.Publishing.BackgroundTransferService
{
    internal class AmazonS3TransferCredentials : IBackgroundTransferCredentials
    {
        AmazonS3KeyNameBuilder m_keyNameBuilder;
        
        public AmazonS3TransferCredentials(Guid documentGuid, string cloudBucketName, string rootFolderName)
        {
            m_keyNameBuilder = new AmazonS3KeyNameBuilder(documentGuid, cloudBucketName, rootFolderName);
            m_keyNameBuilder.CreateRootFolderName();

            BucketName = cloudBucketName;
            ValidatedRootFolder = rootFolderName;
        }
        #region IBackgroundTransferCredentials interface
        public Guid SecurityToken { get; set; }
        public byte[] SymetricEncryptionKey
        {
            // Here we use only the AWSKey aand AWSSecretKey which are not standard properties
            get { throw new NotImplementedException(); }
        }
        public string ValidatedRootFolder { get; set; }
        public NetworkCredential NetworkCredentials
        {
            // Here we use only the AWSKey aand AWSSecretKey which are not standard properties
            get { throw new NotImplementedException(); }
        }
        #endregion

        public string AWSAccessKeyId { get; set; }
        public string AWSSecretAccessKey { get; set; }
        // This one is null if no temporary credentials is used
        public string AWSSessionToken { get; set; }
        public RegionEndpoint RegionEndPoint { get; set; }
        public string BucketName { get; set; }

        public string GenerateCloudKeyForFile(string sourceFileName)
        {
            return m_keyNameBuilder.GenerateCloudKeyForFile(sourceFileName);
        }
    }
}
