using System.Collections.Generic;

namespace Renmevik.Model.Drawing
{
    public class NodeList : List<INode>
    {
    }
}
