/*
 * Searches for a sequence of moves for one player with a genetic algorithm whose chromosomes are
 * fixed-length lists of that player's legal moves. The constructor captures those legal moves once
 * and loads tuning values from gaValues.json. Run builds a random population, then Epoch
 * repeatedly scores, selects, crosses over and mutates it. Fitness replays each chromosome on a
 * clone of the game state and scores it by how few legal replies the opponent has left. The
 * winning or best-scoring move list is appended to movesToExecute, and Generation raises
 * PropertyChanged whenever it changes.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace ChessLogic
{

    public class ChessGA
    {
        /// <summary>
        /// Backing field for Generation; Epoch reads it directly when checking the max_generations
        /// cap.
        /// </summary>
        private int generationCount;

        public event PropertyChangedEventHandler PropertyChanged;

        public Player GAPlayer { get;}
        private GameState? gameState { get; }
        /// <summary>
        /// Computed once in the constructor for the position at that moment; Init_Population and
        /// Mutate draw every gene from this fixed set.
        /// </summary>
        private IEnumerable<Move>? legalMoves { get; set; }
        private Board? board { get; set; }

        private List<Chromosome> population { get; set; }
        /// <summary>
        /// Supplies pop_size, chromosome_length, elite_threshold, max_generations, mutation_rate
        /// and crossover_rate to the rest of the class.
        /// </summary>
        private Values? deserializedValues { get; set; }

        //Holds the Elite Chromosomes to use in initializing the population
        private List<Chromosome> eliteChromosomes { get; set; }
        private Random? rand { get; set; }

        //The solution to execute
        public List<Move>? movesToExecute { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged only when the value actually differs, so assigning the
        /// current count notifies nobody.
        /// </summary>
        public int Generation
        {
            get { return generationCount; }
            set
            {
                if (generationCount != value)
                {
                    generationCount = value;
                    OnPropertyChanged(nameof(Generation));
                }
            }
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public ChessGA(Player gAPlayer, GameState gameState, Board board)
        {
            GAPlayer = gAPlayer;
            this.gameState = gameState;
            this.board = board;
            legalMoves = gameState.AllLegalMoveFor(gAPlayer);
            // The relative path resolves against the current working directory; a missing file
            // makes ReadAllText throw, and malformed JSON makes Deserialize throw, so construction
            // fails.
            string jsonvalues = File.ReadAllText("gaValues.json");
            deserializedValues = JsonSerializer.Deserialize<Values>(jsonvalues);
            rand = new Random();
            population = new List<Chromosome>();
            eliteChromosomes = new List<Chromosome>();
            movesToExecute = new List<Move>();
            generationCount = 0;
        }

        /// <summary>
        /// Init_Population must run before Epoch because selection works on the population list;
        /// neither list is cleared, so a second Run appends to population and to movesToExecute.
        /// </summary>
        public void Run()
        {

            Init_Population();
            Epoch();

        }

        public void Init_Population()
        {
            Debug.WriteLine("Creating initial population");

            //Create the initial population
            for (int i = 0; i < deserializedValues.pop_size; i++)
            {
                Chromosome c = new Chromosome();
                c.chromosome = new List<Move>();
                for (int j = 0; j < deserializedValues.chromosome_length; j++)
                {
                    // Picks a legal move uniformly; with zero legal moves rand.Next(0) returns 0
                    // and ElementAt(0) throws.
                    int ind = rand.Next(legalMoves.Count());
                    c.chromosome.Add(legalMoves.ElementAt(ind));
                }
                population.Add(c);
            }
        }

        public void Epoch()
        {
            bool solutionFound = false;
            // The loop ends only when a chromosome scores exactly 1 or the generation cap is
            // reached.
            while (!solutionFound)
            {
                // Elites are recollected from the current population every generation, so earlier
                // elites carry over only if they survived into the population.
                eliteChromosomes.Clear();
                //Evaluate the fitness of the population
                foreach (Chromosome chromosome in population)
                {
                    Fitness(chromosome);

                    //Check to see if anything is above the elite threshold
                    if (chromosome.fitness >= deserializedValues.elite_threshold)
                    {
                        eliteChromosomes.Add(chromosome);
                    }

                    //Check for a solution that may have been found
                    if (chromosome.fitness == 1)
                    {
                        foreach (Move move in chromosome.chromosome)
                        {
                            movesToExecute.Add(move);
                        }
                        solutionFound = true;
                        break;
                    }
                }

                //Create a new population
                List<Chromosome> newPopulation = new List<Chromosome>();

                Debug.WriteLine("Creating new population");

                // Incremented before breeding, so with max_generations 10 the cap check fires
                // after the tenth round of breeding.
                Generation++;
                // Each pass adds three chromosomes, so the new population can exceed pop_size by
                // up to two: pop_size 10 gives 3, 6, 9, then 12.
                while (newPopulation.Count < deserializedValues.pop_size)
                {
                    // The survivor is picked uniformly from the elites if any exist, otherwise
                    // from the whole old population, and the same chromosome can be picked many
                    // times.
                    if (eliteChromosomes.Count > 0)
                    {
                        //Add one elite chromosomes to the population
                        Chromosome eliteChild = eliteChromosomes.ElementAt(rand.Next(eliteChromosomes.Count));
                        newPopulation.Add(eliteChild);
                    }
                    else
                    {
                        //Add one random chromosomes to the population
                        Chromosome randChild = population.ElementAt(rand.Next(population.Count));
                        newPopulation.Add(randChild);
                    }
                    //Add two crossover chromosomes to the population
                    Chromosome parent1 = RouletteWheelSelection(population);
                    Chromosome parent2 = RouletteWheelSelection(population);
                    Crossover(parent1, parent2, out Chromosome child1, out Chromosome child2);

                    Mutate(child1);
                    Mutate(child2);

                    newPopulation.Add(child1);
                    newPopulation.Add(child2);
                }
                population = newPopulation;

                //Stop running if we have reached the max generations
                if (!solutionFound && generationCount >= deserializedValues.max_generations)
                {
                    Debug.WriteLine("Max generations reached, exiting");

                    //Score the new population so its best chromosome is picked on real fitness
                    population.ForEach(Fitness);
                    // OrderByDescending is stable, so among equal fitness values the earliest
                    // chromosome in the list wins.
                    Chromosome eliteChild = population.OrderByDescending(c => c.fitness).First();
                    foreach (Move move in eliteChild.chromosome)
                    {
                        movesToExecute.Add(move);
                    }
                    solutionFound = true;
                }
            }
        }

        /// <summary>
        /// Evaluates the fitness of a chromosome based on the game state after executing the moves
        /// </summary>
        /// <param name="chromosome"></param>
        public void Fitness(Chromosome chromosome)
        {
            Debug.WriteLine("Evaluating fitness");

            float fitness = 0;
            // Replays run on a clone so scoring never changes the real game state.
            GameState checkmateGameState = gameState.Clone();

            //Holds the moves to get to checkmate
            List<Move> toCheckmate = new List<Move>();
            // Fixed opponent replies; after each chromosome move, the next reply in this list is
            // played, pairing gene i with reply i.
            Move move1 = new NormalMove( new Position(6, 2), new Position(6, 1));
            Move move2 = new NormalMove(new Position(6, 1), new Position(6, 0));
            int iter = 0;

            toCheckmate.Add(move1);
            toCheckmate.Add(move2);

            //Execute the moves in the chromosome
            foreach (Move move in chromosome.chromosome)
            {
                //Check to see if the move is valid
                if (checkmateGameState.Board[move.FromPos] == null)
                {
                    chromosome.fitness = 0;
                    return;
                }
                checkmateGameState.MakeMove(move);
                checkmateGameState.MakeMove(toCheckmate.ElementAt(iter));
                iter++;
            }

            //See how close we are to getting checkmate
            int possibleMoves = checkmateGameState.AllLegalMoveFor(GAPlayer.Opponent()).Count();
            // Fewer opponent replies score higher: 3 replies give 0.7, 8 give 0.2, and 9 or more
            // all give 0.1, so only zero replies reaches 1.
            switch (possibleMoves)
            {
                case 0:
                    fitness = 1.0f;
                    break;
                case 1:
                    fitness = 0.9f;
                    break;
                case 2:
                    fitness = 0.8f;
                    break;
                case 3:
                    fitness = 0.7f;
                    break;
                case 4:
                    fitness = 0.6f;
                    break;
                case 5:
                    fitness = 0.5f;
                    break;
                case 6:
                    fitness = 0.4f;
                    break;
                case 7:
                    fitness = 0.3f;
                    break;
                case 8:
                    fitness = 0.2f;
                    break;
                default:
                    fitness = 0.1f;
                    break;

            }
            chromosome.fitness = fitness;
        }

        public void Mutate(Chromosome chromosome)
        {
            // Mutation happens with probability mutation_rate; for example, 0.05 mutates about one
            // chromosome in twenty, and then exactly one gene is replaced.
            if (rand.NextDouble() > deserializedValues.mutation_rate)
            {
                return;
            }

            Debug.WriteLine("Mutating");

            int ind = rand.Next(chromosome.chromosome.Count);
            int moveIndex = rand.Next(legalMoves.Count());
            chromosome.chromosome[ind] = legalMoves.ElementAt(moveIndex);
        }

        public void Crossover(Chromosome parent1, Chromosome parent2, out Chromosome child1, out Chromosome child2)
        {
            child1 = new Chromosome();
            child2 = new Chromosome();
            child1.chromosome = new List<Move>();
            child2.chromosome = new List<Move>();

            // With probability 1 minus crossover_rate the children are copies of the parents in
            // new lists, so later mutation does not touch the parents' lists.
            if (rand.NextDouble() > deserializedValues.crossover_rate)
            {
                child1.chromosome = new List<Move>(parent1.chromosome);
                child2.chromosome = new List<Move>(parent2.chromosome);
                return;
            }

            Debug.WriteLine("Crossover");

            // Single-point crossover: the point lies in 1 to Count-2, so for length 6 it is 1 to
            // 4. Genes before it come from the child's own parent and the rest from the other.
            // This relies on both parents having chromosome_length genes.
            int crossoverPoint = rand.Next(1, parent1.chromosome.Count - 1);
            for (int i = 0; i < parent1.chromosome.Count; i++)
            {
                if (i < crossoverPoint)
                {
                    child1.chromosome.Add(parent1.chromosome[i]);
                    child2.chromosome.Add(parent2.chromosome[i]);
                }
                else
                {
                    child1.chromosome.Add(parent2.chromosome[i]);
                    child2.chromosome.Add(parent1.chromosome[i]);
                }
            }
        }

        public Chromosome RouletteWheelSelection(List<Chromosome> chromosomes)
        {
            Debug.WriteLine("Selecting via roulette wheel");

            // Fitness-proportional selection: with fitness values 0.2, 0.3 and 0.5 the sum is 1.0,
            // and a draw of 0.45 passes 0.2, then reaches 0.5 at the second chromosome, which is
            // returned.
            float sum = chromosomes.Sum(c => c.fitness);
            if (sum <= 0)
            {
                // All fitness values are zero or negative, use uniform random selection
                return chromosomes[rand.Next(chromosomes.Count)];
            }
            double randomValue = rand.NextDouble() * sum;
            float cumulativeFitness = 0;

            foreach (Chromosome chromosome in chromosomes)
            {
                cumulativeFitness += chromosome.fitness;
                if (cumulativeFitness >= randomValue)
                {
                    return chromosome;
                }
            }

            // Fallback in case of floating point precision issues
            return chromosomes.Last();
        }
    }
}
