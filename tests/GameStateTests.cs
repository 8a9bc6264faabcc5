/*
 * Builds small boards by hand to check GameState. AllLegalMoveFor is tested for pins, for sliding
 * pieces that stop at pieces, and for pawn steps and captures, and Clone is tested for
 * independence of the copy.
 */
using ChessLogic;

namespace ChessLogic.Tests
{
    public class GameStateTests
    {
        /// <summary>
        /// Places pieces on an empty board; a later tuple on the same square replaces the earlier
        /// one.
        /// </summary>
        private static Board BoardWith(params (int Row, int Column, PieceType Type, Player Color)[] pieces)
        {
            Board board = new Board();
            foreach ((int row, int column, PieceType type, Player color) in pieces)
            {
                board[new Position(row, column)] = new Piece(type, color);
            }
            return board;
        }

        /// <summary>
        /// Tuples sort by row, then column, so the expected lists do not depend on the order in
        /// which moves were generated.
        /// </summary>
        private static List<(int, int)> TargetsFrom(IEnumerable<Move> moves, int row, int column)
        {
            return moves.Where(m => m.FromPos.Row == row && m.FromPos.Column == column)
                .Select(m => (m.ToPos.Row, m.ToPos.Column)).OrderBy(t => t).ToList();
        }

        [Fact]
        public void LegalMovesKeepThePinnedPieceOnItsLineAndStopSlidingAtPieces()
        {
            //White rook on row 7 column 4 pins the Black bishop on row 4 column 4 to its king
            Board board = BoardWith((0, 4, PieceType.King, Player.Black), (4, 4, PieceType.Bishop, Player.Black),
                (7, 4, PieceType.Rook, Player.White), (7, 7, PieceType.King, Player.White),
                (7, 0, PieceType.Rook, Player.Black), (7, 2, PieceType.Knight, Player.White), (0, 0, PieceType.Knight, Player.Black));
            List<Move> black = new GameState(Player.Black, board).AllLegalMoveFor(Player.Black).ToList();

            // Any bishop move opens column 4 between the White rook and the Black king, so every
            // one of them is filtered out.
            Assert.Empty(TargetsFrom(black, 4, 4));
            //The Black rook stops below its own knight, and slides up to the White knight and takes it
            Assert.Equal(new List<(int, int)> { (1, 0), (2, 0), (3, 0), (4, 0), (5, 0), (6, 0), (7, 1), (7, 2) }, TargetsFrom(black, 7, 0));
        }

        [Fact]
        public void PawnsStepTwiceOnlyFromTheirStartRowAndTakeDiagonally()
        {
            // No king stands on this board, so IsKingAttacked finds none and no move is rejected;
            // only piece rules shape the targets.
            Board board = BoardWith((6, 3, PieceType.Pawn, Player.White), (5, 4, PieceType.Pawn, Player.Black),
                (4, 0, PieceType.Pawn, Player.White), (3, 7, PieceType.Pawn, Player.White), (2, 7, PieceType.Knight, Player.Black));
            List<Move> white = new GameState(Player.White, board).AllLegalMoveFor(Player.White).ToList();

            Assert.Equal(new List<(int, int)> { (4, 3), (5, 3), (5, 4) }, TargetsFrom(white, 6, 3));
            Assert.Equal(new List<(int, int)> { (3, 0) }, TargetsFrom(white, 4, 0));
            // The knight directly ahead blocks the pawn on (3,7), and (2,6) is empty, so it has no
            // target.
            Assert.Empty(TargetsFrom(white, 3, 7));
            List<Move> black = new GameState(Player.Black, board).AllLegalMoveFor(Player.Black).ToList();
            // The Black pawn is off row 1, so it only steps to (6,4) and takes the White pawn on
            // (6,3).
            Assert.Equal(new List<(int, int)> { (6, 3), (6, 4) }, TargetsFrom(black, 5, 4));
        }

        [Fact]
        public void AMoveOnACloneLeavesTheOriginalUnchanged()
        {
            GameState original = new GameState(Player.White, BoardWith((7, 7, PieceType.King, Player.White), (0, 0, PieceType.King, Player.Black)));
            GameState clone = original.Clone();

            // The move is made on the clone only; the checks show the original keeps its board and
            // its turn.
            clone.MakeMove(new NormalMove(new Position(7, 7), new Position(6, 7)));

            Assert.NotNull(original.Board[new Position(7, 7)]);
            Assert.Null(original.Board[new Position(6, 7)]);
            Assert.Equal(Player.White, original.CurrentPlayer);
            Assert.Equal(Player.Black, clone.CurrentPlayer);
            Assert.Null(clone.Board[new Position(7, 7)]);
        }
    }
}
