namespace ChessLogic
{
    public class GameState
    {
        public Board Board { get; }
        public Player CurrentPlayer { get; private set; }

        public GameState(Player player, Board board)
        {
            CurrentPlayer = player;
            Board = board;
        }

        //Executes the move as given, unchecked, and hands the turn to the other player
        public void MakeMove(Move move)
        {
            move.Execute(Board);
            CurrentPlayer = CurrentPlayer.Opponent();
        }

        //Every move of the player's pieces that does not leave its own king attacked
        public IEnumerable<Move> AllLegalMoveFor(Player player)
        {
            List<Move> moves = new List<Move>();
            foreach (Position from in Board.PiecePositionsFor(player))
            {
                foreach (Position to in Board[from]!.MoveTargets(from, Board))
                {
                    Move move = new NormalMove(from, to);
                    Board after = Board.Copy();
                    move.Execute(after);
                    if (!IsKingAttacked(after, player))
                    {
                        moves.Add(move);
                    }
                }
            }
            return moves;
        }

        private static bool IsKingAttacked(Board board, Player player)
        {
            foreach (Position king in board.PiecePositionsFor(player).Where(pos => board[pos]!.Type == PieceType.King))
            {
                foreach (Position from in board.PiecePositionsFor(player.Opponent()))
                {
                    if (board[from]!.MoveTargets(from, board).Any(to => to.Row == king.Row && to.Column == king.Column))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //The same player to move on a copy of the board, so moves here leave this state unchanged
        public GameState Clone()
        {
            return new GameState(CurrentPlayer, Board.Copy());
        }
    }
}
