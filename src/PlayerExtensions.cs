namespace ChessLogic
{
    public static class PlayerExtensions
    {
        //The player on the other side of the board; None has no opponent
        public static Player Opponent(this Player player)
        {
            switch (player)
            {
                case Player.White:
                    return Player.Black;
                case Player.Black:
                    return Player.White;
                default:
                    return Player.None;
            }
        }
    }
}
