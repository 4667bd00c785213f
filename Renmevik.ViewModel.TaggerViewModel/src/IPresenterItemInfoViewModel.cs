using System.ComponentModel;

using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
    public interface IPresenterItemInfoViewModel : INotifyPropertyChanged
    {
        IPresenterItem PresenterItem { get; set; }

        // whether the presenter item should be displayed
        bool IsAvailable { get; set; }

        // whether the presenter item should be called expanded
        bool IsExpanded { get; }


        // determines how much horizontal space is available for the static part of the view
        float StaticTitleWidth { get; set; }


        // determines how much vertical space is available for the static part of the view
        float StaticTitleHeight { get; set; }


        // determines how much horizontal space is required for the dynamic part of the view
        // - can be called independently of the setup
        // - depends on which detail keyword values are to be shown
        float DynamicWidth { get; }


        // determines how much vertical space is required for the dynamic part of the view
        // - can be called independently of the setup
        // - depends on which detail keyword values are to be shown
        float DynamicHeight { get; }

    }
}
