/*
 * Builds random sentences by picking a template line and filling its placeholders from word lists,
 * where each text asset is split into one entry per line. Start loads every list, then calls
 * GenerateSentence once per second after a one-second delay.
 */
using UnityEngine;

public class BabbleGenerator : MonoBehaviour {

	public TextAsset Templates;
	public TextAsset TechObjA;
	public TextAsset TechObjB;
	public TextAsset Verbs;
	public TextAsset Adjectives;
	
	
	private string[] mTemplates;
	private string[] mTechA;
	private string[] mTechB;
	private string[] mVerbs;
	private string[] mAdj;
	
	// Use this for initialization
	void Start () {
		mTemplates = Templates.text.Split('\n');
		mTechA = TechObjA.text.Split('\n');
		mTechB = TechObjB.text.Split('\n');
		mVerbs = Verbs.text.Split('\n');
		mAdj = Adjectives.text.Split('\n');
		
		InvokeRepeating("GenerateSentence", 1f, 1f);
		
	}
	private string GenerateTechObj()
	{
		string ret = mTechA[Random.Range(0,mTechA.Length)] + " " +mTechB[Random.Range(0,mTechB.Length)];
		return ret;
	}
	private string CreatePastTenseVerb()
	{
		string verb = mVerbs[Random.Range(0,mVerbs.Length)].Trim();
		// An ending y is stripped and ied added, so carry becomes carried; an ending e only takes
		// d (bake becomes baked), and anything else takes ed (jump becomes jumped).
		if(verb.Trim().EndsWith("y"))
		{
			verb = verb.Trim().TrimEnd('y');
			verb = verb + "ied";
		}
		else if(verb.Trim().EndsWith("e"))
		{
			verb = verb + "d";
		}
		else
		{
			verb = verb + "ed";
		}
		return verb;
	}
	
	public string GenerateSentence()
	{
		string ret = mTemplates[Random.Range(0, mTemplates.Length)];
        // Replace swaps every occurrence of a placeholder for the same value, while the A and B
        // placeholders each get their own freshly generated tech object.
        ret = ret.Replace("#TECH_OBJ_A#", GenerateTechObj());
        ret = ret.Replace("#TECH_OBJ_B#", GenerateTechObj());
        ret = ret.Replace("#VERB#", mVerbs[Random.Range(0, mVerbs.Length)]);
        ret = ret.Replace("#PAST_TENSE_VERB#", CreatePastTenseVerb());
        ret = ret.Replace("#TECH_ADJ#", mAdj[Random.Range(0, mAdj.Length)]);
		return ret;
	}
}
