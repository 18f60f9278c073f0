using UnityEngine;
using UnityEngine.UI;

public class SelectCharacter : MonoBehaviour
{
    [Header("Characters HighPolygon")]
	public GameObject[] characters_High;			//corridori in alta qualitŕ
    [Header("Characters LowPolygon")]
	public GameObject[] characters_Low;				//corridori in bassa qualitŕ
    [Header("Characters Settings")]
    [Header("Quanto va distante un corridore dall'altro")]
	public Vector3 distCharacters;					//lo spazio che ci sarŕ tra un corridore e l'altro così da garantire una posizione fissa al cambiare dei personaggi
	public Transform player_HighPoly;				//Trasform del corridore attualmente selezionato nell'erba

    [Header("Name Panel")]
	public string[] nomi;							//nome dei corridori
	public Text nome_Txt;							//riferimento al testo nome

	public Button home_Btn;

	private GameObject[] _characters;

	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector3 currentSwipe;

    [Header("Characters Settings")]
    [Header("Quanto lungo in distanza della schermata deve fare perché sia un tocco valido")]
	public Transform rootCharacters;				//Tutti e tre personaggi sono un figlio di questo perché cosě posso gestire meglio lo spostamento di un corridore sullo schermo
	public float minSwipeLength;                    //Quanto lungo in distanza della schermata deve fare perché sia un tocco valido

	private int currentCharacterIndex;              //è il numero del personaggio che abbiamo giŕ puntato come corridore attualmente maneggevole nell'erba
	public Transform currentCharacter;				//riferimento a personaggio 3D che si muove nell'erba nel gioco
	public float durationAnimation;                //la durata per cui viene effetturata l'animazione del passaggio da un personaggio all'altro

	private Player player;							//riferimento allo player
	private bool activeTouch = true;				//se false non possono essere prese in esame le azioni dell'utente
	private Vector3 rootCharacterPos;				//la poszione 0 di rootCharacter cosě che roorCharacter possa tornare sempre lě


	void Awake()
	{
		_characters = new GameObject[characters_High.Length];
		player = FindObjectOfType<Player>();
		rootCharacterPos = rootCharacters.position;
	}

	void OnEnable()
	{
		currentCharacter = player_HighPoly.GetChild(0);                   //memorizzo riferimento al player
		int idCharacters = currentCharacterIndex = PlayerPrefs.GetInt("CharacterSelected", 0);                   //recupero la selezione giŕ fatta
		nome_Txt.text = nomi[idCharacters];                                               //inserisco il nome nel panel
		Vector3 offset = Vector3.zero;

		for (int i = 0; i < characters_High.Length; i++)                    //ciclo per l'istanziazione dei corridori
		{
			if (i != idCharacters)                                          //se i č diverso dalla selezione corrente carico il personaggio nella lista _characters di questo script
			{
				GameObject character = Instantiate(characters_High[i]);
				character.transform.SetParent(rootCharacters);
				character.transform.localPosition = offset;
				character.transform.localEulerAngles = Vector3.zero;
				_characters[i] = character ;
			}
			else
			{
				_characters[i] = currentCharacter.gameObject;               //se i = al corridore attualmente manipolabile, salvo il corridore corrente in _character
			}
			offset -= distCharacters;                                       //sposta il corridore successivo di distCharacter.x unit
		}
		rootCharacters.position = rootCharacterPos;
		rootCharacters.Translate(Vector3.right * idCharacters * distCharacters.x);      //spostiamo il corridore attualmente visibile in avanti unit*distCharactrs.x cosě me la troverň in mezzo e tolgo dalla visuale gli altri

	}

	public void LeftButton()
	{
		if (!activeTouch)
			return;

		activeTouch = false;
		Invoke("EnableTouch", durationAnimation);

		if (currentCharacterIndex >= _characters.Length - 1)
			return;

		LeanTween.moveLocal(rootCharacters.gameObject, rootCharacters.localPosition + rootCharacters.right * distCharacters.x, durationAnimation);   //animiamo lo spostamento di corridori
		currentCharacter.SetParent(rootCharacters);                                                                                                                                    //inserendolo nella lista di figli di rootCharacters
		LeanTween.moveLocal(currentCharacter.gameObject, Vector3.right * currentCharacterIndex * -distCharacters.x, durationAnimation);    //muove il corridore attualmente in vista dentro la posizione dove č attualmente il rootCharacters
		currentCharacterIndex++;                                                                                                                    //mi segno il nuovo corridore
		nome_Txt.text = nomi[currentCharacterIndex];                                                                            //inserisco il suo nome
		_characters[currentCharacterIndex].transform.SetParent(player_HighPoly);
		LeanTween.moveLocal(_characters[currentCharacterIndex], Vector3.zero, durationAnimation);           //prendo il corridore indicato dalla var currentCharacterIndex e lo muovo nell'origine del player_HighPoly
		currentCharacter = _characters[currentCharacterIndex].transform;											// mi segno il nuovo personaggio attualmente in exhibition
	}

	public void RightButton()
	{
		if (!activeTouch)
			return;

		activeTouch = false;
		Invoke("EnableTouch", durationAnimation);

		if (currentCharacterIndex <= 0)
			return;

		LeanTween.moveLocal(rootCharacters.gameObject, rootCharacters.localPosition - rootCharacters.right * distCharacters.x, durationAnimation);
		currentCharacter.SetParent(rootCharacters);
		LeanTween.moveLocal(currentCharacter.gameObject, Vector3.right * currentCharacterIndex * -distCharacters.x, durationAnimation);
		currentCharacterIndex--;
		nome_Txt.text = nomi[currentCharacterIndex];
		_characters[currentCharacterIndex].transform.SetParent(player_HighPoly);
		LeanTween.moveLocal(_characters[currentCharacterIndex], Vector3.zero, durationAnimation);
		currentCharacter = _characters[currentCharacterIndex].transform;
	}

	void EnableTouch()
	{
		activeTouch = true;
	}

	void OnDisable()
	{
		for (int i = 0; i < _characters.Length; i++)                        //distruggo i corridori diversi dal corridore visualizzato
		{
			if (i != currentCharacterIndex)
				Destroy(_characters[i]);
		}

		SelectCharacter_Click();                                            //effettuo il change "silenzioso" nelle corse del personaggio
	}
    
	public void SelectCharacter_Click()
	{
        if(player)
        {
            Destroy(player.animator.gameObject);
            var _newPlayer = Instantiate(characters_Low[currentCharacterIndex]);
            _newPlayer.transform.SetParent(player.transform);
            _newPlayer.transform.SetAsFirstSibling();
            CoinManager.instance.playerMaterial = _newPlayer.GetComponentInChildren<SkinnedMeshRenderer>().material;
            _newPlayer.transform.localPosition = Vector3.zero;
            _newPlayer.AddComponent(typeof(RootMotion));
            player.Init();

            //modifico player high per il revive video corretto
            _characters[currentCharacterIndex].transform.SetParent(player_HighPoly);
            var _playerHigh = _characters[currentCharacterIndex].GetComponent<Animator>();
            FindObjectOfType<Intro>().playerHighAnimator = _playerHigh;
            _playerHigh.SetBool("grounded", true);

            PlayerPrefs.SetInt("CharacterSelected", currentCharacterIndex);        //Salvo il personaggio selezionato cosě, se la prossima volta arriviamo qui avrň la possibilitŕ di crearemo subito in vista del player_HighPoly
			CoinManager.instance.zaino = _newPlayer.transform.Find("zaino").gameObject;
        }

		
	}
}
