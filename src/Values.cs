namespace ChessLogic
{
    //The settings of the search, read from gaValues.json
    public class Values
    {
        public int pop_size { get; set; }
        public int chromosome_length { get; set; }
        public int max_generations { get; set; }
        public double mutation_rate { get; set; }
        public double crossover_rate { get; set; }
        public float elite_threshold { get; set; }
    }
}
