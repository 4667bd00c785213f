/*
 * Image creator for the media image-creator interface, whose disposal hook releases nothing of its
 * own.
 */
namespace Renmevik.Component.MiriRia {
    public partial class ImageCreator : Renmevik.Common.DisposableObject, Renmevik.Component.Media.IImageCreator {
        
        public ImageCreator() {
        }
        
        protected override void DisposeDerived() {
        }
    }
}
