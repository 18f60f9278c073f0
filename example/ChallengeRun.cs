namespace Example
{
    public static class ChallengeRun
    {
        public static int Play(string scene) { return Show.Fail("not yet"); }
    }
}
