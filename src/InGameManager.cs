/*
 * Holds the scene-wide score and exposes it to data binding: Start registers it with
 * BindingManager under BindName, and OnDestroy removes it. Instance searches the scene lazily when
 * Awake has not set it.
 */
using Gravity.DataBinding;
using UnityEngine;

public class InGameManager : BindableMonoBehaviour {
	private const string BindName = "InGameManager";

	private int score;
	public int Score {
		get { return score;}
		set { SetProperty(ref score, value, "Score");}
	}
    
	private static InGameManager instance;

	public static InGameManager Instance {
		get {
			if (!instance) {
				instance = FindObjectOfType (typeof(InGameManager)) as InGameManager;
				if (!instance)
					Debug.Log ("Can not find InGameManager instance");
			}
			
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Clearing the static makes the next Instance access search the scene again.
	/// </summary>
	void OnDisable () {
		instance = null;
	}

	void Start(){
		BindingManager.Instance.AddSource(this, BindName);
	}

	void OnDestroy(){
		BindingManager.Instance.RemoveSource(this);
	}

	[ContextMenu("AddTestA")]
	void AddScoreA(){
		Score ++;
	}

	[ContextMenu("AddTestB")]
	void AddScoreB(){
		// Writes the backing field directly, so the change notice is sent by hand.
		score ++;
		NotifyPropertyChanged("Score");
	}

}
