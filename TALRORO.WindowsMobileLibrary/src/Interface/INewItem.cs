/*
 * Declares two members: a parameterless CreatNewItem and SetPathToTextBlock, which takes a path.
 */
namespace TALRORO.WindowsMobileLibrary.Interface
{
    public interface INewItem
    {
        void CreatNewItem();
        void SetPathToTextBlock(string path);
    }
}
