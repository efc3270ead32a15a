/*
 * Holds the mines of one section for a MinesTurretController. SpawnMine places a pooled mine at a
 * random spot near the section and registers MineDestroyed as its callback. A triggered mine is
 * then dropped from the list and reported to the turret as one loss. RemoveMines reports all
 * remaining mines at once, returns them to the pool and destroys the section.
 */
using UnityEngine;
using System.Collections.Generic;

public class MinesSectionManager : MonoBehaviour
{
    private Mine currentMine;
    private MinesTurretController minesTurretController;

    private DetectionType mineTargetDetectionType;

    private ChipsContainer chipsContainer;

    private List<MineController> minesList;

    private AudioManager audioManager;

    public int GetMinesCount()
    {
        return minesList.Count;
    }

    public void SetMinesSection(MinesTurretController minesTurretController, Mine currentMine, DetectionType mineTargetDetectionType, ChipsContainer chipsContainer)
    {
        audioManager = AudioManager.Instance;

        minesList = new List<MineController>();

        this.mineTargetDetectionType = mineTargetDetectionType;
        this.minesTurretController = minesTurretController;
        this.currentMine = currentMine;
        this.chipsContainer = chipsContainer;
    }

    public void UpdateMinesChipsContainer(ChipsContainer chipsContainer)
    {
        this.chipsContainer = chipsContainer;

        foreach (MineController mineController in minesList)
            mineController.UpdateMineChipsContainer(chipsContainer);
    }

    public void SpawnMine()
    {
        // A random offset of up to 0.4 units from the section, set as the local position.
        Vector2 pos = Random.insideUnitCircle * 0.4f;

        GameObject mineObject = MasterPool.Get(currentMine.minePrefab, transform);
        mineObject.transform.localPosition = pos;

        MineController mineController = mineObject.GetComponent<MineController>();
        mineController.SetMine(currentMine, mineTargetDetectionType, chipsContainer, MineDestroyed);
        minesList.Add(mineController);

        audioManager.PlaySFX(AudioClipTypes.Gun_Mine);
    }

    public void RemoveMines()
    {
        // DisableMine does not call the destroyed callback, so reporting the count first here
        // counts each mine once.
        minesTurretController.MineDestroyed(minesList.Count);

        foreach (var item in minesList)
        {
            item.DisableMine();
        }

        Destroy(gameObject);
    }

    public void MineDestroyed(MineController mineController)
    {
        minesList.Remove(mineController);
        minesTurretController.MineDestroyed(1);
    }
}
