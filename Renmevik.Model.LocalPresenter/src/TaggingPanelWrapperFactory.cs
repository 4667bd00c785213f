/*
 * Creates tagging panel wrappers. The PPRO kind gets a TaggingPanelProWrapper, while every other
 * kind and the parameterless overload get a standard TaggingPanelWrapper.
 */
using Renmevik.Library;
using Renmevik.Library.Base;

namespace Renmevik.Model.LocalPresenter
{
    public class TaggingPanelWrapperFactory : ITaggingFactory2
    {
        public ITaggingPanel CreateTaggingPanel()
        {
            return new TaggingPanelWrapper();
        }

        public ITaggingPanel CreateTaggingPanel(TaggingTemplateKindEnum kind)
        {
            switch (kind)
            {
                case TaggingTemplateKindEnum.PPROPanel:
                    return new TaggingPanelProWrapper();
                // Unrecognised kinds also fall back to the standard wrapper.
                default:
                    return new TaggingPanelWrapper();
            }
        }
    }
}
