using ChessLogic;

//Black king on row 6 column 2, where Fitness's scripted replies start; White king and two rooks
Board board = new Board();
board[new Position(6, 2)] = new Piece(PieceType.King, Player.Black);
board[new Position(7, 7)] = new Piece(PieceType.King, Player.White);
board[new Position(0, 7)] = new Piece(PieceType.Rook, Player.White);
board[new Position(1, 7)] = new Piece(PieceType.Rook, Player.White);
GameState gameState = new GameState(Player.White, board);

ChessGA ga = new ChessGA(Player.White, gameState, board);
ga.PropertyChanged += (sender, e) => Console.WriteLine($"Generation {ga.Generation}");
ga.Run();

foreach (Move move in ga.movesToExecute!)
{
    Console.WriteLine($"({move.FromPos.Row}, {move.FromPos.Column}) -> ({move.ToPos.Row}, {move.ToPos.Column})");
}
