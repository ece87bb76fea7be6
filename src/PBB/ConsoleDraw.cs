/*
 * Draws a rectangular border with a centred title and straight lines on the console, treating each
 * logical cell as two screen columns. Put converts a logical x to screen column x*2, and every
 * drawing step goes through it except the title write. The static preColor is shared by all
 * instances. ChangePreColor sets it, DrawWindow draws in it, and DrawLine switches it back in
 * after drawing in its own colour.
 */
using System;

namespace PBB.ConsoleHelp
{
    public enum DirectionEnum { Horizontal, Vertical }

    public class ConsoleDraw
    {
        static ConsoleColor preColor;
        string title;
        int width, height;

        public ConsoleDraw(string title, int width, int height)
        {
            this.title = title;
            this.width = width;
            this.height = height;
        }
        public static void ChangePreColor(ConsoleColor color)
        {
            preColor = color;
            Console.ForegroundColor = color;
        }
        public void DrawWindow()
        {
            Console.ForegroundColor = preColor;
            for (int x = 0; x < width; x++)
            {
                Put(x, 0, '□');
                Put(x, height - 1, '□');
            }
            for (int y = 1; y < height - 1; y++)
            {
                Put(0, y, '□');
                Put(width - 1, y, '□');
            }
            // Centres in logical cells and then doubles to screen columns: width 20 and a
            // 6-character title give (20-6)/2*2 = 14.
            Console.SetCursorPosition((width - title.Length) / 2 * 2, 0);
            Console.Write(title);
        }
        /// <summary>
        /// Draws from (x, y) rightwards or downwards and stops before the far border cell at
        /// width-1 or height-1. A start at or past that edge draws nothing.
        /// </summary>
        public void DrawLine(int x, int y, DirectionEnum direction, char c, ConsoleColor color)
        {
            Console.ForegroundColor = color;
            if (direction == DirectionEnum.Horizontal)
                for (; x < width - 1; x++) Put(x, y, c);
            else
                for (; y < height - 1; y++) Put(x, y, c);
            Console.ForegroundColor = preColor;
        }
        static void Put(int x, int y, char c)
        {
            Console.SetCursorPosition(x * 2, y);
            Console.Write(c);
        }
    }
}
