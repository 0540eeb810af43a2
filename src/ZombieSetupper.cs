/*
 * Sets up a zombie's look when it is constructed. It picks skin, cloth and hair material lists by
 * the loaded level name, and one roll decides whether the zombie gets a hair mesh. Mustache,
 * bandanas, sleeves and gloves are turned off. Skin and cloth index lists are static and shared by
 * every zombie, built with the base class's SetupIndices. Each instance gets a running number as
 * its skin index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieSetupper : CharacterSetupper {
    /// <summary>
    /// Counts constructions across all zombies and is never reset here; the first zombie gets
    /// instancesSkinIndex 0, the second 1, and so on.
    /// </summary>
    static int intancesCounter = 0;
    static List<int> classSkinIndices;
    static List<int> classClothIndices;
    /// <summary>
    /// Percent chance: a roll below 60 gives a hair mesh, so about 60 zombies in 100 have one.
    /// </summary>
    protected float zombieWithHatPerc = 60f;

    
    public ZombieSetupper() : base() {
        intancesCounter ++;
        this.instancesSkinIndex = intancesCounter - 1;
        // Needs a scene object tagged NPCsManager carrying a MaterialRepository.
        MaterialRepository matRepo = GameObject.FindGameObjectWithTag("NPCsManager").GetComponent<MaterialRepository>();
        nodes = new SmallCharacterNodesProvider();
        float probaHat = UnityEngine.Random.Range(0f, 100f);
        
        // An unlisted level name assigns no lists here, and the Count reads below then use
        // whatever lists the base constructor left.
        switch (Application.loadedLevelName) {
            case "level_1":
                skinMaterials = new List<Material>() {matRepo.genericSkin, matRepo.doctorSkin, matRepo.cemeterySkin, matRepo.farmerSkin};
                clothMaterials = new List<Material>() {matRepo.doctorCloth};
                // Below the threshold the zombie gets a hair mesh; otherwise hairMaterials is
                // null.
                if (probaHat < zombieWithHatPerc) {
                    hasHairMesh = true;
                    hairMaterials = new List<Material>() {matRepo.doctorSkin};
                } else {
                    hasHairMesh = false;
                    hairMaterials = null;
                }
                break;
            case "level_2":
                skinMaterials = new List<Material>() {matRepo.genericSkin, matRepo.doctorSkin, matRepo.cemeterySkin, matRepo.farmerSkin};
                clothMaterials = new List<Material>() {matRepo.farmerCloth};
                if (probaHat < zombieWithHatPerc) {
                    hasHairMesh = true;
                    hairMaterials = new List<Material>() { matRepo.farmerSkin};
                } else {
                    hasHairMesh = false;
                    hairMaterials = null;
                }
                break;
            case "level_3":
                skinMaterials = new List<Material>() {matRepo.genericSkin, matRepo.doctorSkin, matRepo.cemeterySkin, matRepo.farmerSkin};
                clothMaterials = new List<Material>() {matRepo.genericCloth_1, matRepo.genericCloth_2, matRepo.genericCloth_3};
                if (probaHat < zombieWithHatPerc) {
                    hasHairMesh = true;
                    hairMaterials = new List<Material>() {matRepo.cemeterySkin};
                } else {
                    hasHairMesh = false;
                    hairMaterials = null;
                }
                break;
            case "level_4":
                skinMaterials = new List<Material>() {matRepo.genericSkin, matRepo.doctorSkin, matRepo.cemeterySkin, matRepo.farmerSkin};
                clothMaterials = new List<Material>() {matRepo.cemeteryCloth};
                if (probaHat < zombieWithHatPerc) {
                    hasHairMesh = true;
                    hairMaterials = new List<Material>() { matRepo.cemeterySkin};
                } else {
                    hasHairMesh = false;
                    hairMaterials = null;
                }
                break;
            case "level_5":
                skinMaterials = new List<Material>() {matRepo.genericSkin, matRepo.doctorSkin, matRepo.cemeterySkin, matRepo.farmerSkin};
                clothMaterials = new List<Material>() {matRepo.cemeteryCloth};
                if (probaHat < zombieWithHatPerc) {
                    hasHairMesh = true;
                    hairMaterials = new List<Material>() {matRepo.cemeterySkin};
                } else {
                    hasHairMesh = false;
                    hairMaterials = null;
                }
                break;
            
            case "level_6":
                skinMaterials = new List<Material>() {matRepo.genericSkin, matRepo.doctorSkin, matRepo.cemeterySkin, matRepo.farmerSkin};
                clothMaterials = new List<Material>() {matRepo.scientistCloth};
                
                if (probaHat < zombieWithHatPerc) {
        
                    hasHairMesh = true;
                    hairMaterials = new List<Material>() { matRepo.scientistCloth};
                } else {
                    hasHairMesh = false;
                    hairMaterials = null;
                }
                break;
            
        }
        // Built once for the first zombie and reused after that; every level case lists the same
        // four skins, so the count stays the same.
        if (classSkinIndices == null) {
            classSkinIndices = new List<int>();
            SetupIndices(classSkinIndices, skinMaterials.Count);
        }
        skinIndices = classSkinIndices;
        // Cloth lists vary in size, one entry on most levels and three on level_3. The shared
        // indices are rebuilt whenever the count differs, for example going from level_2 (1) to
        // level_3 (3).
        if (classClothIndices == null || classClothIndices.Count != clothMaterials.Count) {
            // Rebuilding assigns a new list, so zombies built earlier keep their previous one.
            classClothIndices = new List<int>();
            SetupIndices(classClothIndices, clothMaterials.Count);
        }
        clothIndices = classClothIndices;
        
        // These parts are off for every zombie on every level.
        hasMustache = false;
        mustacheMaterials = null;
        
        hasPlayerBandana = false;
        hasBanditBandana = false;
        bandanaMaterials = null;
        
        hasSleeves = false;
        hasGloves = false;
    }

    
}
