/*
 * A daily pass record stored with ES2. Write stores a format number and then the fields, with
 * dates as ticks. Read follows the format: format 1 has no LastUpdatedTime, so that value is
 * copied from LastCollectedTime. Any exception replaces every field with defaults of 25 gems a day
 * over 30 days, none collected, with all times set to now.
 */
using System;

public class SaveData_DailyPass
{
    public const int Format = 2;

    public int GemsPerDay;
    public int TotalDaysStartedWith;
    public int DaysCollected;
    public int DaysLeftToCollect;
    public DateTime CreationTime;
    public DateTime LastCollectedTime;
    public DateTime LastUpdatedTime;

    public SaveData_DailyPass()
    {
    }

    public SaveData_DailyPass(ES2Reader r)
    {
        Read(r);
    }

    public void Write(ES2Writer w)
    {
        w.Write(Format);
        w.Write(GemsPerDay);
        w.Write(TotalDaysStartedWith);
        w.Write(DaysCollected);
        w.Write(DaysLeftToCollect);
        w.Write(CreationTime.Ticks);
        w.Write(LastCollectedTime.Ticks);
        w.Write(LastUpdatedTime.Ticks);
    }

    public void Read(ES2Reader r)
    {
        try
        {
            TryRead(r);
        }
        catch (Exception e)
        {
            GuiManager.ErrorMessage(e, "Failed to load Daily Pass data. Filling with defaults.");
            FailedRead();
        }
    }

    private void TryRead(ES2Reader r)
    {
        // A format below 1 reads nothing else, and LastUpdatedTime then copies the default
        // LastCollectedTime.
        int loadedFormat = r.Read<int>();
        if (loadedFormat >= 1)
        {
            GemsPerDay = r.Read<int>();
            TotalDaysStartedWith = r.Read<int>();
            DaysCollected = r.Read<int>();
            DaysLeftToCollect = r.Read<int>();
            CreationTime = new DateTime(r.Read<long>());
            LastCollectedTime = new DateTime(r.Read<long>());
        }

        if (loadedFormat >= 2)
        {
            LastUpdatedTime = new DateTime(r.Read<long>());
        }
        else
        {
            LastUpdatedTime = new DateTime(LastCollectedTime.Ticks);
        }
    }

    /// <summary>
    /// This overwrites every field, including any that were read before the failure.
    /// </summary>
    private void FailedRead()
    {
        GemsPerDay = 25;
        TotalDaysStartedWith = 30;
        DaysCollected = 0;
        DaysLeftToCollect = TotalDaysStartedWith;
        CreationTime = DateTime.Now;
        LastCollectedTime = DateTime.Now;
        LastUpdatedTime = DateTime.Now;
    }
}
