using System;

[Serializable]
public class Grade
{
    // Score needed with four players; Summary divides it for fewer players
    public int minimalScore;
    public string grade;
}
