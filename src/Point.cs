/*
 * Mutable integer X/Y pair set by its only constructor.
 */
namespace App
{
    public class Point
    {
        public int X = 0;
        public int Y = 0;

        public Point(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }
    }
}
