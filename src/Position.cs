namespace ChessLogic
{
    //A square: row 0 is Black's back rank and row 7 White's, column 0 is the a-file
    public class Position
    {
        public int Row { get; }
        public int Column { get; }

        public Position(int row, int column)
        {
            Row = row;
            Column = column;
        }
    }
}
