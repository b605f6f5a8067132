/*
 * Plain record of a category, content text and integer index.
 */
namespace syteren
{
    class ScanNode
    {
        public string category;
        public string content;
        public int index;
    }
}
