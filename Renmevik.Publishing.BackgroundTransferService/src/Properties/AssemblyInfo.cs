using System.Runtime.CompilerServices;

// The tests run the transfer jobs that no manager creates (AmazonS3PausableUploadJob).
[assembly: InternalsVisibleTo("Renmevik.Tests")]
