/*
 * The two sides, plus None, which Opponent maps to None.
 */
namespace ChessLogic
{
    public enum Player
    {
        None,
        White,
        Black
    }
}
