/*
 * Runs a console Minesweeper game on a char grid where each cell's character is its whole state:
 * '*' hidden safe, 'm' hidden mine, '!' flagged mine, 'e' flagged safe cell, '☺' exploded mine,
 * and '0' to '8' an opened cell showing its count of neighbouring mines. Main gets the size and
 * mine count through NewFieldForm, which fills the grid with InitField, prints the raw grid, then
 * hands control to StartGame. StartGame loops over a menu, reads 1-based cells through ReadIndex
 * and ReadNumber, changes the cell codes, and opens cells with the recursive OpenCell. OpenCell
 * shares an opened-cell counter with StartGame for the win check, and GamesFieldShow prints the
 * player's view.
 */
using System;


namespace cs_minerGame_v1
{
    class Program
    {
        /// <summary>
        /// a - матрица 
        /// k - количество мин
        /// Происходит просто инициализация хранилища array, то есть задействуеться память в куче под хранения массива данных.
        /// Навешиваем начальные значения - *
        /// Выбираем на рандом места для мин без повторений и отмечаем расположение мин символом m
        /// </summary>
        static void InitField(char[,] a, int k)
        {
           
            // Every cell starts as '*', so any cell that does not get a mine is a hidden safe
            // cell.
            for (int i = 0; i < a.GetLength(0); i++)
            {
                for (int j = 0; j < a.GetLength(1); j++)
                    a[i, j] = '*';
            }

            Random rnd = new Random();
            for (int i = 0; i < k; i++)
            {
               
                int x = rnd.Next(0, a.GetLength(0));
                int y = rnd.Next(0, a.GetLength(1));
                
                // A draw that lands on an existing mine undoes the counter step, so exactly k
                // distinct cells become 'm'; the loop only ends because NewFieldForm keeps k at or
                // below the number of cells.
                if (a[x, y] == 'm')
                {
                    i--;
                    continue;
                }
                else
                    a[x, y] = 'm';
               
                
            }
        }
        /// <summary>
        /// Prints the raw codes, so mines show as 'm' and wrong flags as 'e'; the colour is set by
        /// the caller.
        /// </summary>
        static void ShowRealField(char[,] a)
        {
            for (int i = 0; i < a.GetLength(0); i++)
            {
                for (int j = 0; j < a.GetLength(1); j++)
                    Console.Write(a[i, j] + " ");

                Console.WriteLine();

            }
            Console.WriteLine();
        }
        /// <summary>
        /// Each symbol this view can produce ('*', '!', '☺', '0' to '8') has a case in the switch,
        /// so every cell gets its own colour.
        /// </summary>
        static void GamesFieldShow(char[,] a)
        {
           
            char symbol;

            for (int i = 0; i < a.GetLength(0); i++)
            {
                for (int j = 0; j < a.GetLength(1); j++)
                {
                    // A hidden mine is shown like any hidden cell, and a flag on a safe cell ('e')
                    // is shown like a flag on a mine, so the view gives nothing away.
                    symbol = (a[i, j] == 'm') ? '*' : a[i, j];

                    if (a[i, j] == 'e')
                        symbol = '!';

                    switch (symbol)
                    {
                        case '*':
                            Console.ForegroundColor = ConsoleColor.Gray;
                            break;
                        case '!':
                        case '☺':
                            Console.ForegroundColor = ConsoleColor.Red;
                            break;
                        case '1':
                            Console.ForegroundColor = ConsoleColor.Cyan;
                            break;
                        case '2':
                            Console.ForegroundColor = ConsoleColor.Blue;
                            break;
                        case '3':
                            Console.ForegroundColor = ConsoleColor.Magenta;
                            break;
                        case '4':
                            Console.ForegroundColor = ConsoleColor.Green;
                            break;
                        case '5':
                            Console.ForegroundColor = ConsoleColor.DarkYellow;
                            break;
                        case '6':
                            Console.ForegroundColor = ConsoleColor.DarkMagenta;
                            break;
                        case '7':
                            Console.ForegroundColor = ConsoleColor.DarkGreen;
                            break;
                        case '8':
                            Console.ForegroundColor = ConsoleColor.DarkBlue;
                            break;
                        case '0':
                            Console.ForegroundColor = ConsoleColor.DarkGray;
                            break;
                        
                    }
                    Console.Write(symbol + " ");
                }
                Console.WriteLine();
            }
            Console.WriteLine();
            // Resets the colour so that later text is not printed in the last cell's colour.
            Console.ForegroundColor = ConsoleColor.Gray;      
        }
        /// <summary>
        /// Returns the new grid and the final mine count through out parameters, and the count may
        /// differ from what was typed.
        /// </summary>
        static void NewFieldForm(out char[,] f, out int k)
        {
             
            Console.WriteLine("Выберите размер игрового поля  n x m");
            Console.Write("n = ");
             int n = Convert.ToInt32(Console.ReadLine());
            Console.Write("m = ");
             int m = Convert.ToInt32(Console.ReadLine());

             
            Console.Write("Сколько мин расставить на поле? k = ");                 
            f = new char[n, m];
            // Convert.ToInt32 throws on text that is not a number for n and m; for k ReadNumber gives -1,
            // which is refused below.
            k = ReadNumber();

            // Refused counts are replaced by a quarter of the cells, rounded down by integer
            // division: a 3 x 3 field with k = 10 gets 9 / 4 = 2 mines.
            if (k > n * m || k < 1)
            {
                Console.WriteLine("Столько мин нельзя поставить!");
                Console.WriteLine("Мы поставим {0} мин\n", k = (n * m) / 4);
            }
            InitField(f, k);
        }
        static void Main(string[] args)
        {
           
           int k;
            char[,] chm;
            
              
           
            NewFieldForm(out chm, out k);

            Console.WriteLine("Это игровое поле. Кто играет честно, сюда не подглядывает!");
            Console.ForegroundColor = ConsoleColor.DarkGreen;
            ShowRealField(chm);  // Она нужна, чтобы смотреть матрицу
            Console.ForegroundColor = ConsoleColor.Gray;

            StartGame(chm, k);
            Console.ReadKey();

        }

        /// <summary>
        /// Проверяем, что индекс находится внутри поля
        /// </summary>
        /// <param name="f">игровое поле</param>
        /// <param name="i">строка</param>
        /// <param name="j">столбец</param>
        static bool CheckIndex(char[,] f, int i, int j)
        {
            // Used both to validate typed cells and to keep OpenCell's neighbour scan inside the
            // grid at edges and corners.
            if (i >= 0 && i < f.GetLength(0) && j >= 0 && j < f.GetLength(1))
                return true;
            return false;
        }


        /// <summary>
        /// Reads a number; text that is not a number gives -1, which is no menu item, cell or mine
        /// count, so the caller's own check refuses it.
        /// </summary>
        static int ReadNumber()
        {
            try
            {
                return Convert.ToInt32(Console.ReadLine());
            }
            catch (FormatException)
            {
                return -1;
            }
        }

        /// <summary>
        /// Repeats both prompts until the pair lies inside the field, so callers can index f[i, j]
        /// with no further check.
        /// </summary>
        static void ReadIndex(char[,] f,out int i,out int j)
        {
            do
            {
                Console.Write("№ строки = ");
                 // Rows and columns are typed from 1 and stored from 0; a non-number's -1 becomes
                 // -2, fails CheckIndex and makes the loop ask again.
                 i = ReadNumber()-1;
                Console.Write("№ столбца = ");
                 j = ReadNumber()-1;
                 
            if (!CheckIndex(f, i, j))
                Console.WriteLine("Ошибка: неверные номера");
            } while (!CheckIndex(f, i, j));

        }


        /// <summary>
        /// Loops until ch is 0, which comes from choosing quit, an explosion or a win; other
        /// numbers just show the menu again, and openedCount is passed by ref so every recursive
        /// OpenCell call adds to this one total.
        /// </summary>
        static void StartGame(char[,] f, int k)
        {
            int r, c, ch;
            int openedCount = 0;
         do
            {
                Console.WriteLine("Выберите что делать?\n \t\t 0 -  закончить игру \n \t\t 1 - Отметить мину\n \t\t 2 - Открыть клетку");
                ch = ReadNumber();

                switch (ch)
                {
                    case 1:
                        {
                            Console.WriteLine("отмечаем мину - ");

                            ReadIndex(f, out r, out c);

                          
                            // Flagging a mine, hidden or already flagged, gives '!', and flagging
                            // a hidden safe cell gives 'e'; opened cells, exploded cells and 'e'
                            // cells stay as they are, so this option never removes a flag.
                            if (f[r, c] == 'm' || f[r, c] == '!') f[r, c] = '!';
                            else if (f[r, c] == '*') f[r, c] = 'e';

                            GamesFieldShow(f);
                            break;
                        }

                    case 2:
                        {
                            Console.WriteLine("открываем клетку");
                          
                            ReadIndex(f, out r, out c);

                            if (f[r, c] == 'm')
                            {
                                Console.WriteLine("Бууу-у-умс");
                                f[r, c] = '☺';
                                ch = 0;
                                GamesFieldShow(f);
                                // In a do-while, continue jumps to the loop condition, so with ch
                                // set to 0 the game ends right after the field is shown.
                                continue;
                            }

                            if (f[r, c] == '!' || f[r, c] == 'e') 
                            {
                                Console.WriteLine("У тебя же здесь мина отмечена!!!!! Убрать ее?    Да/Нет");
                                string answer = Console.ReadLine();
                                if (answer == "Да" || answer == "ДА" || answer == "да")
                                {
                                    // Removing a flag restores the hidden code under it, 'm' for a
                                    // mine and '*' otherwise; the cell is being opened, so a mine goes off.
                                    f[r, c] = (f[r, c] == '!') ? 'm' : '*';
                                    // After an explosion here there is no continue, but the cell
                                    // is now '☺', not '*', so the opening step below is skipped
                                    // and ch = 0 ends the loop after break.
                                    if (f[r, c] == 'm')
                                    {
                                        Console.WriteLine("Бууу-у-умс");
                                        f[r, c] = '☺';
                                        ch = 0;
                                    }
                                    GamesFieldShow(f);
                                }
                            }
                            
                            
                            // Reached for a hidden safe cell, including one that was just
                            // un-flagged; opened cells and flags the player chose to keep pass
                            // through unchanged.
                            if (f[r, c] == '*')
                            {
                                
                                OpenCell(f, r, c,ref openedCount);
                                // The game is won when every safe cell is open, for example 5 x 5
                                // with 4 mines needs openedCount = 21.
                                if (openedCount == f.GetLength(0) * f.GetLength(1) - k)
                                {
                                    Console.WriteLine("WIN!!!!!");
                                    ch = 0;
                                    // After a win, every unflagged mine is turned into '!' so the
                                    // final view shows all mines as flagged.
                                    for (int i = 0; i < f.GetLength(0); i++)
                                        for (int j = 0; j < f.GetLength(1); j++)
                                            if (f[i, j] == 'm') f[i, j] = '!';
                               
                                }
                                GamesFieldShow(f);
                            }
                            
                            break;
                        }

                }

            } while (ch != 0);
         Console.WriteLine("Все, конец");
        
        }

        /// <summary>
        /// Opens one hidden cell and spreads through zero cells. openedCount counts opened cells and must
        /// rise exactly once per cell for the win check to hold.
        /// </summary>
        static void OpenCell(char[,] f,int ii,int jj,ref int openedCount)
        {

            int minCount = 0;
            // Scans the 3 x 3 block around the cell, the cell itself included; that cell is still
            // '*' and never adds to the count, and both flagged and unflagged mines count, while
            // 'e' flags do not.
            for (int i = ii - 1; i < (ii + 2); i++)
                for (int j = jj - 1; j < (jj + 2); j++)
                    if (CheckIndex(f, i, j))
                        if ((f[i, j] == '!' || f[i, j] == 'm'))  minCount++;
            
            // Adding 48, the character code of '0', turns a count of 0 to 8 into the digits '0' to
            // '8'.
            f[ii, jj] = (char)(minCount + 48);
                  
                        // The cell is written before the spread, so the recursion never returns to
                        // it; only '*' neighbours are opened, so any flag, including a wrong 'e'
                        // flag, stops the spread.
                        if (minCount==0)
                    for (int i = ii - 1; i < (ii + 2); i++)
                        for (int j = jj - 1; j < (jj + 2); j++)
                            if (CheckIndex(f, i, j)&&(f[i,j]=='*') && !((i==ii)&&(j==jj)))
                                OpenCell(f, i, j,ref openedCount);
                                 // Despite its indentation this line sits outside the loops and
                                 // the if, so each call adds exactly one, for the cell it opened.
                                 openedCount++;
           
          }     
        }
    }
