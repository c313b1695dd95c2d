using System;

namespace ViewManagerExample
{
    public static class Program
    {
        public static void Main()
        {
            Headless.Init();
            new ViewManagerDemo(Console.Out).Run();
        }
    }
}
