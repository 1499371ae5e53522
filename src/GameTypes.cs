public enum GameMode {
    Infinite,
    Level
}

public enum SoundType {
    START,
    GAMEOVER,
    BRAKE,
    COMBO
}

/// <summary>
/// No code reads a value of it yet.
/// </summary>
public enum RingType {
}

/// <summary>
/// No code reads a value of it yet.
/// </summary>
public enum ProbeType {
}

public class SessionStats {
    public int score;
    public int bestScore;
    public int isHighScore;
}
