/// <summary>
/// The game's own random sequence: seeded (SetSeed) it repeats the same numbers, so a replay
/// spawns the same as the recorded game.
/// </summary>
public class RandomSingleton
{
    static RandomSingleton _instance;

    System.Random _random = new System.Random();

    public static RandomSingleton Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RandomSingleton();
            }
            return _instance;
        }
    }

    public void SetSeed(int seed)
    {
        _random = new System.Random(seed);
    }

    /// <summary>
    /// min included, max excluded, like Random.Range for ints.
    /// </summary>
    public int NextInt(int min, int max)
    {
        return _random.Next(min, max);
    }

    /// <summary>
    /// From 0 included to 1 excluded.
    /// </summary>
    public float NextFloat()
    {
        return (float)_random.NextDouble();
    }

    public float NextFloat(float min, float max)
    {
        return min + (max - min) * NextFloat();
    }
}
