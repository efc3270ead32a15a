/*
 * Repairs the neighbouring parts around its core and draws spark lines to them. RefreshTurret
 * collects every neighbouring core that has an IRepairable component, and each FixedUpdate while
 * active repairs the ones that report CanRepair. Every half second the drone sound plays and the
 * spark lines are redrawn toward the parts repaired in that step.
 */
using System.Collections.Generic;
using UnityEngine;

public class RepairTurretController : TurretController
{
    private bool isTurretActive = true;
    private RepairCore repairCore = null;
    private float repairAmountPerSec = 0f;
    /// <summary>
    /// This list is index-matched with partsList, since entry i of each comes from the same
    /// neighbouring core. Both are rebuilt together in RefreshTurret, which has to run before
    /// FixedUpdate reads them.
    /// </summary>
    private List<IRepairable> iRepairablesList = null;
    private List<Transform> partsList = null;
    private GameObject turretRangeObject = null;
    private AudioManager audioManager;
    private float audioDelay = 0;

    [SerializeField]
    List<LineRenderer> SparksParticlesList;

    private Vector3 localPos;
    private bool isParticlesOn = false;
    /// <summary>
    /// Points to the next spark line to use and wraps around SparksParticlesList.
    /// </summary>
    private int index = 0;

    #region Events
    public override void StunTurret(bool isStunned)
    {
        isTurretActive = !isStunned;
    }

    public override void DisableTurret()
    {
        isTurretActive = false;
        StopParticles();
    }

    public override void ActivateTurret()
    {
        isTurretActive = true;
    }
    #endregion

    #region Init
    public override void PreviewTurret(Core core, bool showPreview = false)
    {
        base.PreviewTurret(core, showPreview);
        if (turretRangeObject == null)
        {            
            turretRangeObject = MasterPool.CreateNew(PrefabTypes.Range_Chip, transform);
        }

        turretRangeObject.SetActive(showPreview);
    }

    public override void SetTurret(Core core)
    {
        localPos = coreController.transform.localPosition;
        StopParticles();
        audioManager = Singleton<AudioManager>.Instance;
        // Set Core Data
        repairCore = (RepairCore)core;
        repairAmountPerSec = repairCore.GetRepairAmount(0);

        isTurretActive = true;
    }

    public override void RefreshTurret()
    {
        StopParticles();
        base.RefreshTurret();
        iRepairablesList = new List<IRepairable>();
        partsList = new List<Transform>();

        foreach (CoreController cc in coreController.GetBuilder().GetSurroundingCoreControllers(coreController))
        {
            IRepairable iRepairable = cc.GetComponent<IRepairable>();
            if (iRepairable != null)
            {
                iRepairablesList.Add(iRepairable);
                partsList.Add(cc.transform);
            }
        }
    }

    #endregion

    private void FixedUpdate()
    {
        if (!isTurretActive) return;       

        Repair();
    }

    /// <summary>
    /// Repair the surrounded parts if they are repairable
    /// </summary>
    private void Repair()
    {
        List<Transform> ToRepair = new List<Transform>();
        for (int i = 0; i < iRepairablesList.Count; i++)
        {
            if (iRepairablesList[i] != null && iRepairablesList[i].CanRepair())
            {
                // repairAmountPerSec is applied once per fixed step.
                iRepairablesList[i].Repair(repairAmountPerSec);
                ToRepair.Add(partsList[i]);
            }
        }

        // Only the parts repaired in the step that passes this half-second check are drawn, and
        // the lines stay as they are until the next check.
        if (audioDelay < Time.time)
        {
            audioDelay = Time.time + 0.5f;
            audioManager.PlaySFX(AudioClipTypes.Drone_Engineer);
            AnimateLasers(ToRepair);
        }
    }

    public override void DestroyTurret()
    {
    }

    private void AnimateLasers(List<Transform> toRepairList)
    {
        if (isParticlesOn)
        {
            foreach (LineRenderer particle in SparksParticlesList)
            {
                particle.gameObject.SetActive(false);
            }
        }

        // Lines are handed out in turn. With 3 lines and 4 parts, the fourth part reuses the first
        // line and overwrites its end point.
        foreach (Transform t in toRepairList)
        {
            SparksParticlesList[index].gameObject.SetActive(true);
            // Only point 1 is moved, and the start point keeps whatever the line already has.
            SparksParticlesList[index].SetPosition(1, GetEndSparkPoint(t.localPosition));

            index++;
            if (index >= SparksParticlesList.Count)
            {
                index = 0;
            }
            isParticlesOn = true;
        }        
    }

    private Vector3 GetEndSparkPoint(Vector3 centerEndPoint)
    {
        // Offset from this turret's core to the part, jittered by up to 0.25 on x and y, with z
        // left at 0.
        return new Vector3 (centerEndPoint.x - localPos.x + Random.Range(-0.25f, 0.25f), centerEndPoint.y - localPos.y + Random.Range(-0.25f, 0.25f));
    }

    private void StopParticles()
    {
        if (!isParticlesOn) return;
        
        foreach(LineRenderer particle in SparksParticlesList)
        {
            particle.gameObject.SetActive(false);
        }
        isParticlesOn = false;
    }
}
