/*
 * Delegates for character input, for document growth (requested, grown with the new items and
 * position, or failed) and for export (cancelled, failed, or finished with the new match).
 */
using System.Collections.Generic;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
    public delegate void CharEventHandler(object sender, CharEventArgs e);

    public delegate void DocumentGrowFailedHandler();
    public delegate void DocumentGrownHandler(List<IPresenterItem> newPresenterItems, PlaylistGrowPosition growPosition);
    public delegate void GrowDocumentRequestedHandler(PlaylistGrowPosition growPosition);

    public delegate void ExportCancelledHandler();
    public delegate void ExportFailedHandler();
    public delegate void ExportFinishedHandler(IPresenterItemMatch newMatch);
}
