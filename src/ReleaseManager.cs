/*
 * Loads level data from two database tables and registers it with the cube manager.
 * AddReleaseManager turns each Level row into per-level stats keyed by row Id. AddLevelManager
 * turns each LevelObject row into a LevelHolder, collects them in a dictionary and passes that
 * dictionary to AddLevels. Both report completion through their callback only after every row of
 * the query result has been processed.
 */
using UnityEngine;
using System.Collections.Generic;
using QUADETRA.QUADETRAYosh;
using QUADETRA.QUADETRALogger;

public partial class ReleaseManager : MonoSingleton<ReleaseManager> {

  /// <summary>
  /// Pairs a level id with the placement of one cube, so several holders can share the same level.
  /// </summary>
  public struct LevelHolder {
    public int level;
    public CubeManager.CubeStats cubeStats;

    public LevelHolder(int level, CubeManager.CubeStats cubeStats) {
      this.level = level;
      this.cubeStats = cubeStats;
    }
  }

  public delegate void releaseManagerAdded();
  public delegate void levelManagerAdded();

  public void AddReleaseManager(releaseManagerAdded callback) {
    // The rows arrive in this lambda, and the callback runs only after all of them have been
    // registered.
    Yosh.Instance.SelectTable<Level>((List<Level> levels) => {
      foreach (Level row in levels) {
        MonoSingleton<CubeManager>.instance.AddNewLevelStats(row.Id, 
          new CubeManager.LevelStats(row.CurrentLevelPercentage,
                                    row.PreviousLevelsPercentage,
                                    row.BufferMin,
                                    row.BufferMax,
                                    row.NumOfCubes,
                                    row.Speed)
        );
      }
      if (callback != null) {
        callback();
      }
    });
  }

  public void AddLevelManager(levelManagerAdded callback) {
    Dictionary<int, LevelHolder> tempLevelHolderDic = new Dictionary<int, LevelHolder>();
    // Keys start at 1 because the counter is incremented before use. The counter is local to each
    // call and the keys never collide, so Dictionary.Add cannot throw on a duplicate here.
    int currRowCounter = 0;
    Yosh.Instance.SelectTable<LevelObject>((List<LevelObject> levelObjects) => {
      foreach (LevelObject row in levelObjects) {
        currRowCounter++;
        AddLevelObjectRow(row, tempLevelHolderDic, currRowCounter);
      }
      AddLevels(tempLevelHolderDic);
      if (callback != null) {
        callback();
      }
    });
  }

  void AddLevelObjectRow(LevelObject levelObject, Dictionary<int, LevelHolder> levelHolderDic, int currRowCounter) {
    bool oppositeMan = false;

    // An Opposite of 0, or any value other than 1, leaves the flag false.
    if (levelObject.Opposite == 0) {
       oppositeMan = false; 
    } else if (levelObject.Opposite == 1) {
      oppositeMan = true;
    }

    float xValue = 0f;
    float yValue = 0f;
    float xValue2 = 0f;
    float yValue2 = 0f;

    // Each character of Position is one digit, so "37" gives x 3 and y 7. float.Parse throws on a
    // non-digit character, and a null Position throws on Length.
    if (levelObject.Position.Length == 2) {
      xValue = (float.Parse((levelObject.Position[0]).ToString()));
      yValue = (float.Parse((levelObject.Position[1]).ToString()));
    }

    // The three-character value "100" maps to 4.5, 4.5. Any other three-character value keeps 0, 0
    // but is still stored below.
    if (levelObject.Position.Length == 3 && levelObject.Position == "100") {
      xValue = 4.5f;
      yValue = 4.5f;
    }

    // Five characters hold two points: characters 0 and 1 give the first point, characters 3 and 4
    // the second, and the middle one is skipped.
    if (levelObject.Position.Length == 5) {
      xValue = (float.Parse((levelObject.Position[0]).ToString()));
      yValue = (float.Parse((levelObject.Position[1]).ToString()));
      xValue2 = (float.Parse((levelObject.Position[3]).ToString()));
      yValue2 = (float.Parse((levelObject.Position[4]).ToString()));
    }

    // Lengths other than 2, 3 or 5 add nothing, which leaves a gap in the row keys.
    if (levelObject.Position.Length == 2 || levelObject.Position.Length == 3) {
      levelHolderDic.Add(currRowCounter, new LevelHolder(levelObject.LevelId, new CubeManager.CubeStats(levelObject.CubeID,
                                                                    new CubeManager.PresetStats(levelObject.ObjectID,
                                                                                                xValue,
                                                                                                yValue,
                                                                                                0f,
                                                                                                0f,
                                                                                                oppositeMan))));
    } else if (levelObject.Position.Length == 5) {
      levelHolderDic.Add(currRowCounter, new LevelHolder(levelObject.LevelId, new CubeManager.CubeStats(levelObject.CubeID,
                                                                    new CubeManager.PresetStats(levelObject.ObjectID,
                                                                                                xValue,
                                                                                                yValue,
                                                                                                xValue2,
                                                                                                yValue2,
                                                                                                oppositeMan))));
    }
  }
}
