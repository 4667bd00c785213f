using System.Runtime.CompilerServices;

// The tests fill the account, channel and personal access forms whose requests the view models send.
[assembly: InternalsVisibleTo("Renmevik.Tests")]
