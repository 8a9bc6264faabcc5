/*
 * A move's two squares and how executing it changes a board.
 */
namespace ChessLogic
{
    public abstract class Move
    {
        public abstract Position FromPos { get; }
        public abstract Position ToPos { get; }

        public abstract void Execute(Board board);
    }
}
