/*
 * Holds a pool of multiple-choice quiz questions, each with three answers of which one is marked
 * correct. The Question constructor places the three answers into random slots, so the correct one
 * does not sit in a fixed position. Start fills the pool, and Pop removes a random question and
 * hands it to the pause menu's Ask, returning that coroutine so the caller can wait on it. Because
 * questions are removed as they are asked, none repeats until Start runs again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Answer
{
	public string text;
	/// <summary>
	/// Marks the right choice; the Question constructor does not check how many answers are
	/// correct.
	/// </summary>
	public bool correct;
	
	public Answer(string t, bool c)
	{
		this.text = t;
		this.correct = c;
	}
}

public class Question
{
	public string text;
	public Answer[] answers;
	
	public Question(string t, Answer a, Answer b, Answer c)
	{
		this.text = t;
		// Always three slots, matching the three answer parameters.
		this.answers = new Answer[3];
		
		// Each pick removes an index, so each slot gets exactly one answer. If the first pick
		// returns 2 and the second returns 0, the list is left with {1} and c must go to slot 1.
		List<int> indices = new List<int>(new int[]{0,1,2});
		this.answers[Utils.PickRandomAndRemove(indices)]
			= a;
		this.answers[Utils.PickRandomAndRemove(indices)]
			= b;
		this.answers[Utils.PickRandomAndRemove(indices)]
			= c;
	}
}

public class Questions : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before Pop is called; nothing in this class sets it.
	/// </summary>
	public PauseMenu pauseMenu;
	/// <summary>
	/// Filled in Start and drained by Pop, so later calls see fewer questions.
	/// </summary>
	List<Question> questions;
	
	void Start()
	{
		// Built in Start, so Pop must not be called before this component has started.
		questions = new List<Question>();
		// Argument order is only the listing order; true marks the single right answer, and where
		// it appears on screen is decided by the shuffle in Question.
		questions.Add(new Question("Je rijdt 50 km/u en moet plots stoppen omdat een bal de weg oprolt. Na hoeveel meter sta je stil?"
		                           , new Answer("10 meter", false)
		                           , new Answer("19 meter", true)
		                           , new Answer("26 meter", false)));
		
		questions.Add(new Question("Gelukkig daalt het aantal verkeersdoden, mede dankzij handhaving, nog steeds. Hoeveel dodelijke slachtoffers waren er in 2010 te betreuren?"
		                           , new Answer("720", false)
		                           , new Answer("850", false)
		                           , new Answer("640", true)));
		
		questions.Add(new Question("De boetes voor een snelheidsovertreding hangen af van de weg waarop je rijdt. Op welke weg liggen de boetes het hoogst?"
		                           , new Answer("Op een 30 km weg binnen de bebouwde kom", true)
		                           , new Answer("Op een 50 km weg binnen de bebouwde kom", false)
		                           , new Answer("Op een autosnelweg waar 130 de limiet is", false)));
		                           
		questions.Add(new Question("Hoe hard moet je rijden om bekeurd te kunnen worden op een 30 km weg?"
		                           , new Answer("30 km/u", false)
		                           , new Answer("34 km/u", false)
		                           , new Answer("37 km/u", true)));
		
		questions.Add(new Question("Alcohol en auto rijden gaan niet samen. Hoeveel groter is de kans op een ongeluk na twee alcoholconsumpties?"
		                           , new Answer("Niet groter; evenveel kans", false)
		                           , new Answer("1,5 keer zoveel kans", false)
		                           , new Answer("2 keer zoveel kans", true)));
		
		questions.Add(new Question("Telefoneren terwijl je een auto bestuurt is gevaarlijk. Hoe hoog is de boete als je wordt aangehouden omdat je belt tijdens het rijden?"
		                           , new Answer("150 euro", false)
		                           , new Answer("180 euro", false)
		                           , new Answer("220 euro", true)));
		
		questions.Add(new Question("Het openbaar ministerie vraagt burgers naar hun mening over controles. Hoeveel procent van de automobilisten vindt snelheidscontroles op 50 km wegen een goede zaak?"
		                           , new Answer("32%", false)
		                           , new Answer("64%", false)
		                           , new Answer("85%", true)));
		
		// Every entry passes exactly one true answer. New questions should keep that, since
		// Question itself does not enforce it.
		questions.Add(new Question("Waarvoor staat de afkorting BOB?"
		                           , new Answer("Bewust Op de Baan", false)
		                           , new Answer("Bewust Onbeschonken Bestuurder", true)
		                           , new Answer("Bewust Oplettende Bestuurder", false)));
		
		questions.Add(new Question("Hoeveel procent van de beginnend bestuurders zit zaterdagnacht tussen 2 en 4 uur met teveel drank op achter het stuur?"
		                           , new Answer("3,1%", false)
		                           , new Answer("6,8%", false)
		                           , new Answer("11,3%", true)));
		
		questions.Add(new Question("Wat is de alcohollimiet voor beginnend bestuurders?"
		                           , new Answer("0 promille", false)
		                           , new Answer("0,2 promille", true)
		                           , new Answer("0,5 promille", false)));
		
		questions.Add(new Question("Wie zijn beginnend bestuurders?"
		                           , new Answer("Iedereen de eerste 5 jaar na het behalen van het rijbewijs", true)
		                           , new Answer("Bestuurders tussen 18 en 23 jaar", false)
		                           , new Answer("Bestuurders tot en met 30 jaar", false)));
		
		questions.Add(new Question("Bumperkleven is irritant en gevaarlijk. Hoeveel ‘ruimte’ moet er minimaal tussen jou en je voorganger zitten?"
		                           , new Answer("1 seconde", false)
		                           , new Answer("2 seconden", true)
		                           , new Answer("3 seconden", false)));
		
		questions.Add(new Question("De autogordel redt levens en vermindert letsel. Sinds 1992 moet zowel voor- als achterin de gordel worden gedragen. Wat is het boetebedrag?"
		                           , new Answer("€ 80", false)
		                           , new Answer("€ 100", false)
		                           , new Answer("€ 120", true)));
		
		questions.Add(new Question("Wanneer mag je op de autosnelweg rechts inhalen?"
		                           , new Answer("Als je rechts van een blokmarkering rijdt", true)
		                           , new Answer("Rechts inhalen mag nooit", false)
		                           , new Answer("Als iemand links blijft rijden en de rechterbanen vrij zijn", false)));
		                           
		questions.Add(new Question("Wat is het effect van een roodlichtcamera op een kruising?"
		                           , new Answer("Het aantal doorrijders daalt tot 10%", false)
		                           , new Answer("Het aantal doorrijders daalt tot minder dan 1%", true)
		                           , new Answer("Het aantal doorrijders daalt tot 3%", false)));
		
		questions.Add(new Question("Wanneer mag je voor en achter mistverlichting voeren?"
		                           , new Answer("Bij sneeuw, zware regen of mist wanneer het zicht minder is dan 200 meter", false)
		                           , new Answer("Bij mist of sneeuwval waardoor het zicht minder is dan 50 meter", true)
		                           , new Answer("Bij mist waardoor het zicht minder is dan 100 meter", false)));
		
		questions.Add(new Question("In Nederland is het vanaf 1 november 2011 mogelijk om op je 17e je B-rijbewijs te halen. Hoe mag je dit rijbewijs gebruiken tot je 18e?"
		                           , new Answer("Tot je 18e moet je rijden met een sticker op de auto die aangeeft dat je een beginnende bestuurder bent", false)
		                           , new Answer("Tot je 18e mag je alleen rijden onder begeleiding van een ervaren bestuurder", false)
		                           , new Answer("Tot je 18e mag je alleen rijden onder begeleiding van iemand die op je begeleiderspas staat vermeld", true)));
		                           
		questions.Add(new Question("Bij wegwerkzaamheden geldt vaak een lagere snelheidslimiet. Moet je die limiet aanhouden als er op dat moment niet wordt gewerkt?"
		                           , new Answer("Ja, het is niet van belang of er daadwerkelijk wordt gewerkt", true)
		                           , new Answer("Nee, alleen als er sprake is van een onoverzichtelijk situatie", false)
		                           , new Answer("Nee, de lagere limiet is alleen van toepassing als er daadwerkelijk wordt gewerkt", false)));
	}
	
	public Coroutine Pop()
	{
		 // The question is picked at random and removed before Ask sees it, so the order of the
		 // list in Start has no effect on play.
		 return pauseMenu.Ask(Utils.PickRandomAndRemove(questions));
	}
}
