namespace Example
{
    public static class RunnerRun
    {
        public static int Play() { Show.Screen("Home"); return 0; }
    }
}
