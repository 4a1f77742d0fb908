/*
 * Holds one board cell's state and its visual layers. SetCellInfo seeds ice for code 11, and
 * FreezeCell and RemoveCellEffect add or peel ice layers, capped at two, through a child sprite
 * whose renderer is kept in EffectRender. Other methods toggle a lazily created animation child,
 * restyle or lift the cell, and read the grid below to choose a fall direction.
 */
using UnityEngine;

public class Cell : MonoBehaviour {
    public int CellCode;
    public int CellType;
    public Vector2 CellPosition;
    public int CellEffectType;
    public int CellPower;


    SpriteRenderer EffectRender;
    public int dropTrend;
    GameObject ice;
    GameObject Effect;

	public void SetCellInfo(int cellcode) {

		CellCode = cellcode;
        
		switch (cellcode)
        {
            case 11:
                AddEffectToCell(1);       // 초기세팅 과정에 있어서 무기도 하나 생성
                break;
		}

	}
    /// <summary>
    /// Sets a single ice layer directly and keeps the prefab's own sprite instead of one from
    /// CellSprites.
    /// </summary>
    void AddEffectToCell(int power)
    {
        addEffectRender();
        ice.transform.SetParent(this.transform);
        ice.transform.localPosition = Res.res.EffectPrefabs[5].transform.localPosition;
        CellPower = power;
        CellEffectType = 1;

    }
    void addEffectRender()
    {
        ice = Instantiate(Res.res.EffectPrefabs[5]);
        ice.transform.SetParent(this.transform);
        ice.transform.localPosition = Res.res.EffectPrefabs[5].transform.localPosition;
        EffectRender = ice.GetComponent<SpriteRenderer>();
    }

    // Effect가 발동되며 사라지는 형태 RemoveCellEffect*
    public void RemoveCellEffect()
    {
        if (CellEffectType > 0)
        {
            // Two layers become one with CellSprites[0]. The last layer destroys child 1, taken to
            // be the ice. Once it is destroyed, EffectRender compares equal to null, so FreezeCell
            // builds a new one.
            CellEffectType--;
            if (CellEffectType == 0)
            {
                CellEffectType = 0;
                Destroy(gameObject.transform.GetChild(1).gameObject);

                // 이펙트 제거
            }
            else
            {
                EffectRender.sprite = Res.res.CellSprites[CellEffectType - 1];
            }
            // Plays once for each layer removed, and a cell without ice does nothing.
            EffectManager.manager.IceCrash(this.transform.localPosition);
        }
    }

    public void FreezeCell()
    {
        if (EffectRender == null)
        {
            addEffectRender();
        }
        // Two layers is the cap, and past it the object is only shown again. The sprite index is
        // the layer count minus one.
        if (CellEffectType < 2)
        {
            CellEffectType++;
            EffectRender.sprite = Res.res.CellSprites[CellEffectType - 1];
        }
        EffectRender.gameObject.SetActive(true);

    }

    public void RunAnimation()
    {
        if (Effect == null)
        {
            Effect = Instantiate(Res.res.EffectPrefabs[8]);
            Effect.transform.SetParent(this.transform, false);
        }
        Effect.SetActive(true);
    }
    public void StopAnimation()
    {
        if (Effect != null)
        {
            Effect.SetActive(false);
        }
    }
    public void SetWinSprite()
    {
        // Checkerboard: cell (2,3) sums to 5, which is odd, so it gets CellSprites[4].
        if((int)(CellPosition.x + CellPosition.y) % 2 ==0)
        {
            this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Res.res.CellSprites[5];
        }
        else
        {
            this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Res.res.CellSprites[4];
        }

    }

    public void EnableHelp()
    {
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y,-6.1f);
    }
    public void Disablehelp()
    {
        // Restores z to 0, not to whatever depth the cell had before EnableHelp.
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, 0f);
    }
    public void SetDropTrend()
    {
        // Cells is eight wide, index x + y*8, whatever mapSizeX is. Cell (3,2) checks 27
        // above, then 26 above-left, then 28 above-right, giving 1, 0 or 2. The result is -1 if
        // none is active or the type isn't 1.
        if (CellType == 1)
        {
            if (CellPosition.y + 1 < GribManager.manager.mapSizeY && GribManager.manager.Cells[(int)(CellPosition.x + (CellPosition.y + 1) * 8)].isActiveAndEnabled)
            {
                dropTrend = 1;
                return;
            }else if(CellPosition.x -1 >= 0 && CellPosition.y +1 < GribManager.manager.mapSizeY && GribManager.manager.Cells[(int)((CellPosition.x-1) + (CellPosition.y + 1) * 8)].isActiveAndEnabled)
            {
                dropTrend = 0;
                return;
            }else if(CellPosition.x +1 < GribManager.manager.mapSizeX && CellPosition.y + 1 < GribManager.manager.mapSizeY && GribManager.manager.Cells[(int)((CellPosition.x + 1) + (CellPosition.y + 1) * 8)].isActiveAndEnabled)
            {
                dropTrend = 2;
                return;
            }
        }
        dropTrend = -1;
    }
}
