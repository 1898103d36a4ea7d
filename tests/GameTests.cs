/*
 * Drives the minesweeper console game's private static methods through reflection, feeding
 * scripted input and checking both the printed text and the char grid, which the game changes in
 * place. Run swaps the console streams around each call, and Field and Rows convert between string
 * rows and that grid. The scripts give menu choices, then 1-based row and column numbers and
 * answers. In the assertions, 'm' is a mine, '*' is hidden, '!' is a flagged mine, 'e' is a
 * flagged safe cell, digits are opened counts and '☺' is the mine that went off.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// Every test swaps Console.In and Console.Out, so none may run beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cs_minerGame_v1.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Passing true makes a missing Program type throw when the class loads, instead of
        /// surfacing later as a null.
        /// </summary>
        static readonly Type Program = Assembly.Load("cs_minerGame_v1").GetType("cs_minerGame_v1.Program", true);

        // Calls one of Program's private static methods with the given console input and returns what it printed.
        static string Run(string input, string method, params object[] args)
        {
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            var output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            try
            {
                // MethodInfo.Invoke copies out and ref results back into args, which is how the
                // caller receives NewFieldForm's field and mine count.
                Program.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            return output.ToString();
        }

        /// <summary>
        /// The width comes from the first row, so every row must be at least that long.
        /// </summary>
        static char[,] Field(params string[] rows)
        {
            var f = new char[rows.Length, rows[0].Length];
            for (int i = 0; i < rows.Length; i++)
                for (int j = 0; j < rows[0].Length; j++)
                    f[i, j] = rows[i][j];
            return f;
        }

        static string[] Rows(char[,] f) =>
            Enumerable.Range(0, f.GetLength(0))
                .Select(i => new string(Enumerable.Range(0, f.GetLength(1)).Select(j => f[i, j]).ToArray()))
                .ToArray();

        // The menu as StartGame prints it, then the line it ends the game with.
        static string MenuAndEnd() =>
            "Выберите что делать?\n \t\t 0 -  закончить игру \n \t\t 1 - Отметить мину\n \t\t 2 - Открыть клетку\nВсе, конец\n";

        [Fact]
        public void NewGameHasNByMFieldWithKMines()
        {
            // These slots receive NewFieldForm's two out results: the field, then the mine count.
            var args = new object[2];
            // The input asks for 3 rows, 4 columns and 5 mines, so 12 cells minus 5 mines leaves 7
            // hidden.
            string output = Run("3\n4\n5\n", "NewFieldForm", args);

            var f = (char[,])args[0];
            Assert.Equal(new[] { 3, 4 }, new[] { f.GetLength(0), f.GetLength(1) });
            Assert.Equal(5, args[1]);
            Assert.Equal(5, f.Cast<char>().Count(c => c == 'm'));
            Assert.Equal(7, f.Cast<char>().Count(c => c == '*'));
            Assert.DoesNotContain("Столько мин нельзя поставить!", output);
        }

        /// <summary>
        /// 9 mines exceeds a 2x2 field, 0 is too few and x is not a number; each falls back to 4 /
        /// 4 = 1 mine.
        /// </summary>
        [Theory]
        [InlineData("2\n2\n9\n")]
        [InlineData("2\n2\n0\n")]
        [InlineData("2\n2\nx\n")]
        public void NewGameWithKOutOfRangePlacesAQuarterOfTheCells(string input)
        {
            var args = new object[2];
            string output = Run(input, "NewFieldForm", args);

            Assert.Contains("Столько мин нельзя поставить!", output);
            Assert.Equal(1, args[1]);
            Assert.Equal(1, ((char[,])args[0]).Cast<char>().Count(c => c == 'm'));
        }

        [Fact]
        public void FlagMarksMinesAndSafeCellsShowsBothAsFlagsAndAsksAgainForCellsOffTheField()
        {
            var f = Field("m*", "*m");
            // The script flags mine (1,1), gives row 3 (off the field), then x and a blank line,
            // then flags safe cell (1,2); 0 ends.
            string output = Run("1\n1\n1\n1\n3\n1\nx\n\n1\n2\n0\n", "StartGame", f, 2);

            Assert.Equal(new[] { "!e", "*m" }, Rows(f));
            Assert.Equal(2, output.Split("Ошибка: неверные номера").Length - 1);
            // The safe flag prints as '!' like a mine flag, and the unflagged mine prints as '*'.
            Assert.EndsWith("! ! \n* * \n\n" + MenuAndEnd(), output);
        }

        [Fact]
        public void OpenShowsCountsSpreadsOverZerosAndAMineEndsTheGame()
        {
            var f = Field("m***", "****", "***m");
            // Opening (1,2) gives 1 from the mine at (1,1). (1,4) has no mined neighbours, so it
            // opens (1,3), also 0, which opens row 2's ones. Then (1,1) explodes.
            string output = Run("2\n1\n2\n2\n1\n4\n2\n1\n1\n0\n", "StartGame", f, 2);

            Assert.Equal(new[] { "☺100", "*111", "***m" }, Rows(f));
            Assert.Contains("Бууу-у-умс", output);
            Assert.EndsWith("Все, конец\n", output);
        }

        [Fact]
        public void OpeningAFlaggedCellTakesTheFlagOffOnlyOnDaAndOpensIt()
        {
            var f = Field("!e*", "***", "**m");
            // "Нет" keeps the flag on (1,1). "Да" opens (1,2) as 1, since the flagged mine still
            // counts. "Да" on (1,1) hits the mine.
            string output = Run("2\n1\n1\nНет\n2\n1\n2\nДа\n2\n1\n1\nДа\n0\n", "StartGame", f, 2);

            Assert.Equal(new[] { "☺1*", "***", "**m" }, Rows(f));
            Assert.Equal(3, output.Split("Убрать ее?").Length - 1);
            // The final board still hides the mine at (3,3).
            Assert.EndsWith("Бууу-у-умс\n☺ 1 * \n* * * \n* * * \n\nВсе, конец\n", output);
        }

        [Fact]
        public void OpeningTheLastSafeCellWins()
        {
            var f = Field("*m*");
            // Opening both ends of "*m*" leaves no hidden safe cell, and the mine is then shown
            // flagged.
            string output = Run("2\n1\n1\n2\n1\n3\n0\n", "StartGame", f, 1);

            Assert.Equal(new[] { "1!1" }, Rows(f));
            Assert.EndsWith("WIN!!!!!\n1 ! 1 \n\nВсе, конец\n", output);
        }

        [Fact]
        public void MenuZeroEndsTheGameAndOtherTextShowsTheMenuAgain()
        {
            var f = Field("m*");
            // Neither "abc" nor an empty line is a valid choice, so each one reprints the menu
            // before 0 ends the game.
            string output = Run("abc\n\n0\n", "StartGame", f, 1);

            Assert.Equal(new[] { "m*" }, Rows(f));
            string menu = MenuAndEnd().Replace("Все, конец\n", "");
            Assert.Equal(menu + menu + MenuAndEnd(), output);
        }
    }
}
