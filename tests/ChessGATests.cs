/*
 * Exercises ChessGA on a White king and two rooks against a lone Black king. The tests cover a
 * full Run, a Run configured from a temporary settings file, Fitness scores of hand-written lines,
 * and the Crossover and RouletteWheelSelection operators. Helpers build a fresh position for each
 * search, and chromosomes from given moves or from a length and fitness.
 */
using ChessLogic;

namespace ChessLogic.Tests
{
    public class ChessGATests
    {
        //Black king on row 6 column 2, where Fitness's scripted replies start; White king and two rooks
        private static GameState MatePosition()
        {
            Board board = new Board();
            board[new Position(6, 2)] = new Piece(PieceType.King, Player.Black);
            board[new Position(7, 7)] = new Piece(PieceType.King, Player.White);
            board[new Position(0, 7)] = new Piece(PieceType.Rook, Player.White);
            board[new Position(1, 7)] = new Piece(PieceType.Rook, Player.White);
            return new GameState(Player.White, board);
        }

        /// <summary>
        /// Each call builds a new position, and the search receives the state's own board as its
        /// board argument.
        /// </summary>
        private static ChessGA NewSearch()
        {
            GameState state = MatePosition();
            return new ChessGA(Player.White, state, state.Board);
        }

        /// <summary>
        /// Every gene is a distinct NormalMove object, so reference comparisons can tell which
        /// parent each gene came from. The fitness is set directly, not scored.
        /// </summary>
        private static Chromosome WithMoves(int length, float fitness)
        {
            Chromosome c = new Chromosome();
            c.fitness = fitness;
            for (int i = 0; i < length; i++)
            {
                c.chromosome.Add(new NormalMove(new Position(i, 0), new Position(i, 1)));
            }
            return c;
        }

        /// <summary>
        /// Each tuple is from row, from column, to row, to column; fitness stays at its default of
        /// 0 until scored.
        /// </summary>
        private static Chromosome Line(params (int, int, int, int)[] moves)
        {
            Chromosome c = new Chromosome();
            foreach ((int fromRow, int fromColumn, int toRow, int toColumn) in moves)
            {
                c.chromosome.Add(new NormalMove(new Position(fromRow, fromColumn), new Position(toRow, toColumn)));
            }
            return c;
        }

        [Fact]
        public void RunFindsTheMateAndReportsEachGeneration()
        {
            ChessGA ga = NewSearch();
            int reported = 0;
            ga.PropertyChanged += (sender, e) => reported++;

            ga.Run();

            Chromosome found = new Chromosome();
            found.chromosome = ga.movesToExecute!;
            // The found line is rescored on a fresh search, so the check starts from the untouched
            // position rather than from whatever Run leaves behind.
            NewSearch().Fitness(found);
            Assert.Equal(1f, found.fitness);
            Assert.True(ga.Generation > 0);
            Assert.Equal(ga.Generation, reported);
        }

        [Fact]
        public void RunQueuesAMateFoundInTheLastAllowedGenerationOnce()
        {
            //One generation of 1000 lines, whose scoring nearly always holds a mate
            string settings = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(settings, "gaValues.json"), "{\"pop_size\": 1000, \"chromosome_length\": 2, \"max_generations\": 1, \"mutation_rate\": 0.1, \"crossover_rate\": 0.7, \"elite_threshold\": 0.8}");
            string workingDirectory = Directory.GetCurrentDirectory();
            // The working directory is switched only while the search is constructed and is
            // restored at once.
            Directory.SetCurrentDirectory(settings);
            ChessGA ga = NewSearch();
            Directory.SetCurrentDirectory(workingDirectory);

            ga.Run();

            // Two moves equals the configured chromosome length of 2; queuing the line twice would
            // give 4.
            Assert.Equal(2, ga.movesToExecute!.Count);
        }

        [Fact]
        public void FitnessScoresMateOneAnEmptyStartZeroAndTwoKingMovesPointEight()
        {
            ChessGA ga = NewSearch();
            Chromosome mate = Line((0, 7, 0, 0), (1, 7, 1, 1));
            // No piece stands on (3,3) in this position, so this line's first move starts on an
            // empty square.
            Chromosome emptyStart = Line((3, 3, 3, 4), (1, 7, 1, 1));
            Chromosome twoLeft = Line((0, 7, 0, 1), (7, 7, 7, 6));

            ga.Fitness(mate);
            ga.Fitness(emptyStart);
            ga.Fitness(twoLeft);

            Assert.Equal(1f, mate.fitness);
            Assert.Equal(0f, emptyStart.fitness);
            Assert.Equal(0.8f, twoLeft.fitness);
        }

        [Fact]
        public void CrossoverGivesNewListsWhoseGenesComeOneFromEachParent()
        {
            ChessGA ga = NewSearch();
            Chromosome parent1 = WithMoves(5, 0);
            Chromosome parent2 = WithMoves(5, 0);
            for (int run = 0; run < 20; run++)
            {
                ga.Crossover(parent1, parent2, out Chromosome child1, out Chromosome child2);

                // Children must hold new lists, so editing a child never alters a parent.
                Assert.NotSame(parent1.chromosome, child1.chromosome);
                Assert.NotSame(parent2.chromosome, child2.chromosome);
                Assert.Equal(5, child1.chromosome.Count);
                for (int i = 0; i < 5; i++)
                {
                    // Move does not override ==, so this compares references. Each gene must be
                    // the very object from one parent at the same index, with the other child
                    // holding the other parent's gene.
                    bool straight = child1.chromosome[i] == parent1.chromosome[i] && child2.chromosome[i] == parent2.chromosome[i];
                    bool crossed = child1.chromosome[i] == parent2.chromosome[i] && child2.chromosome[i] == parent1.chromosome[i];
                    Assert.True(straight || crossed);
                }
            }
        }

        [Fact]
        public void RouletteWheelPicksTheOnlyFitChromosomeAndStillPicksWhenNoneIsFit()
        {
            ChessGA ga = NewSearch();
            // In oneFit only the middle chromosome has nonzero fitness, so it holds the whole
            // wheel. noneFit sums to zero, yet a member must still come back.
            List<Chromosome> oneFit = new List<Chromosome> { WithMoves(2, 0), WithMoves(2, 0.5f), WithMoves(2, 0) };
            List<Chromosome> noneFit = new List<Chromosome> { WithMoves(2, 0), WithMoves(2, 0) };
            for (int run = 0; run < 20; run++)
            {
                Assert.Same(oneFit[1], ga.RouletteWheelSelection(oneFit));
                Assert.Contains(ga.RouletteWheelSelection(noneFit), noneFit);
            }
        }
    }
}
