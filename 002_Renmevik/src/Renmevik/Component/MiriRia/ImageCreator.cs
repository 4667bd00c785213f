namespace Renmevik.Component.MiriRia {
    public class ImageCreator : Renmevik.Common.DisposableObject, Renmevik.Component.Media.IImageCreator {
        
        public ImageCreator() {
        }
        
        protected override void DisposeDerived() {
        }
    }
}
