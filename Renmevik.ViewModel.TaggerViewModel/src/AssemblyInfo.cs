using System;
using System.Runtime.CompilerServices;

[assembly: CLSCompliant(true)]
[assembly: InternalsVisibleTo("TaggerPresenter")]
[assembly: InternalsVisibleTo("TaggerPresenter.Test")]
[assembly: InternalsVisibleTo("SharedCollectionViewModel.Test")]
[assembly: InternalsVisibleTo("UserViewModel.Test")]
[assembly: InternalsVisibleTo("MainPresenter")]
[assembly: InternalsVisibleTo("MainPresenter.Test")]
[assembly: InternalsVisibleTo("MainPresenter.Gui.Test")]
[assembly: InternalsVisibleTo("Renmevik.ViewModel.TaggerViewModel.Test")]
[assembly: InternalsVisibleTo("Renmevik.ViewModel.VideoAnnotationViewModel.Test")]
[assembly: InternalsVisibleTo("VideoControllerViewModel.Test")]
[assembly: InternalsVisibleTo("ShortcutViewModel.Test")]
[assembly: InternalsVisibleTo("VideoDetectionViewModel.Test")]
