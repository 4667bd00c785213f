using System.Collections.Generic;
using System.ComponentModel;
using Renmevik.Common;
using Renmevik.ViewModel;
using Xunit;

namespace Renmevik.Tests.ViewModel
{
    /// <summary>
    /// The base of the view models loads without WPF: it announces property changes (also those
    /// passed on by the object it extends), filters them by name, and releases once.
    /// </summary>
    public class ViewModelBaseTests
    {
        private class JobViewModel : DisposableViewModelBase, IAggregatedObject
        {
            public int DisposeCount;

            public void InitAggregate(object aggregatingObject)
            {
            }

            public IAggregatedObject Clone()
            {
                return new JobViewModel();
            }

            protected override void DisposeDerived()
            {
                DisposeCount++;
            }
        }

        [Fact]
        public void PropertyChangesAreAnnouncedAndFilteredByName()
        {
            var viewModel = new JobViewModel();
            var changes = new List<PropertyChangedEventArgs>();
            viewModel.PropertyChanged += (sender, e) =>
            {
                Assert.Same(viewModel, sender);
                changes.Add(e);
            };

            ((IViewModelBase)viewModel).RaisePropertyChangedEx("Start");
            ((IAggregatedObject)viewModel).NotifyPropertyChanged("Progress");

            Assert.Equal(new[] { "Start", "Progress" }, changes.ConvertAll(e => e.PropertyName));
            Assert.True(BindableObject.IsProperty(viewModel, changes[1], "Progress"));
            Assert.False(viewModel.IsProperty(changes[1], "Start"));
            Assert.True(new PropertyChangedEventArgs(string.Empty).IsProperty(viewModel, "Start"));
        }

        [Fact]
        public void DisposeReleasesOnce()
        {
            var viewModel = new JobViewModel();

            viewModel.Dispose();
            viewModel.Dispose();

            Assert.Equal(1, viewModel.DisposeCount);
        }
    }
}
