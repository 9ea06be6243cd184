/// <summary>
/// Plain container of lifetime counters with no behaviour, all public long fields: games, currency
/// and score, shot results by kind, clutch shots, and online match outcomes, disconnects and win
/// streak.
/// </summary>
public class LifeTimeTotalData 
{
    public long gamesPlayed;
    public long totalCurrency;
    public long totalScore;
    public long totalSwishes;
    public long totalBackboards;
    public long totalAirballs;
    public long totalBricks;
    public long totalBaskets;
    public long totalMisses;
    public long totalRimShots;
    public long totalPositionChanges;
    public long clutchShotsMade;
    public long clutchShotsMissed;
    public long onlineWins;
    public long onlineLosses;
    public long onlineTies;
    public long onlineDisconnects;
    public long onlineWinStreak;
}
