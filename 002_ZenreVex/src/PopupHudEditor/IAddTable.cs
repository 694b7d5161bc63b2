/*
 * Lets an implementer add a table with the given number of columns and rows.
 */
namespace ZenreVex.PopupHudEditor {
    public interface IAddTable {
        void AddTable(int columns, int rows);
    }
}
