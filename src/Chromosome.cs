namespace ChessLogic
{
    //A sequence of moves and how close it comes to mate, from 0 to 1
    public class Chromosome
    {
        public List<Move> chromosome { get; set; } = new List<Move>();
        public float fitness { get; set; }
    }
}
