/*
 * Gives each board cell a daruma instance and a link back to the game controller. SetUp must run
 * first: it caches the owner, the cell's occurrence id and layer, and its six neighbours from
 * HexCoordinateCell. The other methods forward to the cell's DarumaAction or to the owner, and
 * those using DarumaAction need MakeDaruma to have placed a daruma.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;
using UnityScript;

[Serializable]
public class GameCellAction : MonoBehaviour
{
    GameMasterController itsOwner;

    int itsOccurrenceId;

    int itsLayer;

    GameCellAction[] itsNeighbors;

    GameObject itsDarumaObject;

    DarumaAction itsDarumaAction;

    public void SetUp(GameMasterController theOwner)
    {
        itsOwner = theOwner;
        // Six slots, one per direction index passed to RefNextCell; a slot stays null where the
        // cell reports no neighbour.
        itsNeighbors = new GameCellAction[ 6 ];
        var tCell = GetComponent<HexCoordinateCell>();
        itsOccurrenceId = tCell.RefOccurrenceId();
        itsLayer = tCell.RefLayer();
        for (var i = 0; i < 6; i = i + 1)
        {
            var tNeighbor = tCell.RefNextCell(i);
            if (tNeighbor)
            {
                itsNeighbors[i] = tNeighbor.GetComponent<GameCellAction>();
            }
            else
            {
                itsNeighbors[i] = null;
            }
        }
    }

    public void MakeDaruma(GameObject theDaruma)
    {
        int tDirection;
        int tLevel;
        // Replacing an existing daruma carries over its direction and appearance level; a first
        // daruma starts at direction -1 and level 0.
        if (itsDarumaObject)
        {
            tDirection = itsDarumaAction.RefDirection();
            tLevel = itsDarumaAction.RefAppearanceLevel();
            UnityEngine.Object.Destroy(itsDarumaObject);
        }
        else
        {
            tDirection = -1;
            tLevel = 0;
        }
        itsDarumaObject = (GameObject)Instantiate(theDaruma, this.transform.position, Quaternion.identity);
        // Parented to the cell, so it moves with it.
        itsDarumaObject.transform.parent = this.transform;
        itsDarumaAction = itsDarumaObject.GetComponent<DarumaAction>();
        itsDarumaAction.SetInitStatus(tDirection, tLevel);
    }

    public void SetDirection(int theDirection, bool theAnimationMode)
    {
        itsDarumaAction.SetDirection(theDirection, theAnimationMode);
    }

    public int RefDirection()
    {
        return itsDarumaAction.RefDirection();
    }

    public void SetAppearanceLevel(int theLevel)
    {
        itsDarumaAction.SetAppearanceLevel(theLevel);
    }

    public bool CellOut()
    {
        return itsDarumaAction.CellOut(false);
    }

    public bool CellIn()
    {
        return itsDarumaAction.CellIn();
    }

    public void HistoryStep()
    {
        // Reports to the owner with this cell's occurrence id.
        itsOwner.HistoryStep(itsOccurrenceId);
    }

    public void SetBusy(bool theStatus)
    {
        itsOwner.SetBusy(theStatus);
    }

    public void DarumaEffect()
    {
        itsOwner.DarumaEffect(this.transform.position);
    }

    public int RefLayer()
    {
        return itsLayer;
    }

    /// <summary>
    /// theDirection must be 0 to 5; the result is null where SetUp found no neighbour.
    /// </summary>
    public GameCellAction RefNeighbor(int theDirection)
    {
        return itsNeighbors[theDirection];
    }

    public DarumaAction RefDarumaAction()
    {
        return itsDarumaAction;
    }
}
