namespace ChessLogic
{
    public class NormalMove : Move
    {
        public override Position FromPos { get; }
        public override Position ToPos { get; }

        public NormalMove(Position from, Position to)
        {
            FromPos = from;
            ToPos = to;
        }

        //Moves what stands on FromPos to ToPos, taking what was there
        public override void Execute(Board board)
        {
            board[ToPos] = board[FromPos];
            board[FromPos] = null;
        }
    }
}
