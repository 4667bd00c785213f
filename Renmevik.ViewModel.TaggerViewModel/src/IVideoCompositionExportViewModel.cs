/*
 * Runs a cancellable export with a settable encoding profile and options; it exposes progress, an
 * exporting flag and the last error, and reports completion, cancellation and failure each through
 * its own event.
 */
using System;

using Renmevik.Component.Media;

namespace Renmevik.ViewModel.Tagger
{
    public interface IVideoCompositionExportViewModel
    {
        event ExportFinishedHandler ExportFinished;

        event ExportCancelledHandler ExportCancelled;

        event ExportFailedHandler ExportFailed;


        IEncodingProfile EncodingProfile { get; set; }


        IEncodingOptions EncodingOptions { get; set; }


        bool IsExporting { get; set; }


        double ExportProgress { get; }


        Exception LastError { get; }


        bool MustHideTimeCodesForExport { get; set; }


        void Export();


        void CancelExport();
    }
}
