namespace ChessLogic
{
    public class Board
    {
        //The piece on each square, null where it is empty
        private Piece?[,] pieces = new Piece?[8, 8];

        public Piece? this[Position pos]
        {
            get { return pieces[pos.Row, pos.Column]; }
            set { pieces[pos.Row, pos.Column] = value; }
        }

        public static bool IsInside(Position pos)
        {
            return pos.Row >= 0 && pos.Row < 8 && pos.Column >= 0 && pos.Column < 8;
        }

        //The squares that hold the player's pieces
        public IEnumerable<Position> PiecePositionsFor(Player player)
        {
            for (int row = 0; row < 8; row++)
            {
                for (int column = 0; column < 8; column++)
                {
                    if (pieces[row, column]?.Color == player)
                    {
                        yield return new Position(row, column);
                    }
                }
            }
        }

        //Pieces never change, so a copy of the squares is a board of its own
        public Board Copy()
        {
            Board copy = new Board();
            copy.pieces = (Piece?[,])pieces.Clone();
            return copy;
        }
    }
}
