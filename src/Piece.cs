/*
 * Works out where a piece may go by board geometry alone. MoveTargets picks a direction set by
 * type and hands it to Steps, or sends pawns to PawnTargets. The results are lazy sequences read
 * straight from the board, and GameState later filters them for king safety.
 */
namespace ChessLogic
{
    public class Piece
    {
        /// <summary>
        /// Offsets are (row, column) steps; the queen and king use straights and diagonals
        /// together.
        /// </summary>
        private static readonly (int, int)[] straights = { (1, 0), (-1, 0), (0, 1), (0, -1) };
        private static readonly (int, int)[] diagonals = { (1, 1), (1, -1), (-1, 1), (-1, -1) };
        private static readonly (int, int)[] knightJumps = { (1, 2), (2, 1), (2, -1), (1, -2), (-1, -2), (-2, -1), (-2, 1), (-1, 2) };

        public PieceType Type { get; }
        public Player Color { get; }

        public Piece(PieceType type, Player color)
        {
            Type = type;
            Color = color;
        }

        //The squares this piece can move to from pos, whether or not that leaves its own king attacked
        public IEnumerable<Position> MoveTargets(Position pos, Board board)
        {
            switch (Type)
            {
                case PieceType.Pawn:
                    return PawnTargets(pos, board);
                case PieceType.Knight:
                    return Steps(pos, board, knightJumps, false);
                case PieceType.Bishop:
                    return Steps(pos, board, diagonals, true);
                case PieceType.Rook:
                    return Steps(pos, board, straights, true);
                case PieceType.Queen:
                    return Steps(pos, board, straights.Concat(diagonals), true);
                // Any other type, here only King, steps one square in each of the eight
                // directions.
                default:
                    return Steps(pos, board, straights.Concat(diagonals), false);
            }
        }

        //Steps once, or slides until the first piece, in each direction; only the other colour is taken
        private IEnumerable<Position> Steps(Position pos, Board board, IEnumerable<(int, int)> directions, bool slides)
        {
            foreach ((int dRow, int dColumn) in directions)
            {
                Position to = new Position(pos.Row + dRow, pos.Column + dColumn);
                // For a Black rook at (7,0) with its own knight at (0,0), the upward ray yields
                // (6,0) through (1,0) and stops at (0,0) without yielding it.
                while (Board.IsInside(to))
                {
                    Piece? piece = board[to];
                    if (piece == null || piece.Color != Color)
                    {
                        yield return to;
                    }
                    // An occupied square ends a slide whether it was taken or blocked, and a
                    // non-sliding piece stops after one step.
                    if (piece != null || !slides)
                    {
                        break;
                    }
                    to = new Position(to.Row + dRow, to.Column + dColumn);
                }
            }
        }

        //White pawns move to lower rows from row 6, Black's to higher rows from row 1
        private IEnumerable<Position> PawnTargets(Position pos, Board board)
        {
            // White moves toward row 0, so a White pawn on (6,3) steps to (5,3) and, from its
            // start row, to (4,3).
            int dir = Color == Player.White ? -1 : 1;
            int startRow = Color == Player.White ? 6 : 1;
            Position one = new Position(pos.Row + dir, pos.Column);
            if (Board.IsInside(one) && board[one] == null)
            {
                yield return one;
                Position two = new Position(pos.Row + 2 * dir, pos.Column);
                // From the start row, two squares ahead is row 4 or 3, so it needs no IsInside
                // check; the double step is reached only when the single square is empty.
                if (pos.Row == startRow && board[two] == null)
                {
                    yield return two;
                }
            }
            foreach (int dColumn in new[] { -1, 1 })
            {
                Position diagonal = new Position(pos.Row + dir, pos.Column + dColumn);
                // A diagonal is a target only when an opposing piece stands on it.
                if (Board.IsInside(diagonal) && board[diagonal] != null && board[diagonal]!.Color != Color)
                {
                    yield return diagonal;
                }
            }
        }
    }
}
