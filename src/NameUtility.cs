/*
 * Picks a random first name from one of two fixed lists, chosen by a boolean flag; the simulated
 * client uses it to name the friends it generates.
 */
using UnityEngine;

public class NameUtility {
	/// <summary>
	/// Boy names, used when the flag is true. "James" and "Leopold" appear twice, so each of them
	/// is drawn twice as often as a name listed once.
	/// </summary>
	private static string[] boyName = {
		"Aaron", "Abel", "Adam", "Alva", "Alex", "Alan", "Albert", "Andrew", "Andy", "Angus","Anthony","Arthur","Austin",
		"Ben","Benson","Bill","Bob",
		"Brandon","Brant","Brent","Brian","Bruce",
		"Carl","Cary","Charles","Chris","Colin","Cosmo",
		"Daniel","Dennis","Derek","Donald","David","Denny",
		"Edgar","Edward","Edwin","Elliott","Elvis","Eric","Evan",
		"Francis","Frank","Franklin","Fred",
		"Gabriel","Gavin","George","Gino","Glen",
		"Henry",
		"Ignativs","Ignace","Ignatz",
		"Ivan","Isaac",
		"Jack","Jackson","Jacob","James","Jason","Jeffery","Jerome","Jerry","Jesse","Jim","James","Jimmy","Joe","John","Johnny","Joseph","Joshua","Justin",
		"Keith","Ken","Kenneth","Kenny","Kevin",
		"Lance","Larry","Laurent","Lawrence","Leander","Lee","Leo","Leopold","Leonard","Leopold","Loren","Lori","Lorin","Luke",
		"Marcus","Marcy","Mark","Marks","Mars","Martin","Matthew","Michael","Mike",
		"Neil","Nicholas",
		"Oliver","Oscar","Paul","Patrick","Peter","Philip",	"Phoebe",
		"Quentin",
		"Randall","Randolph","Randy","Reed","Rex","Richard","Richie","Robert","Robin","Robinson","Rock","Roger","Roy","Ryan",
		"Sam","Sammy","Samuel","Scott","Sean","Shawn","Sidney","Simon","Solomon","Spark","Spencer","Spike","Stanley","Steven","Stuart",
		"Terence","Terry","Timothy","Tommy","Tom","Thomas","Tony","Tyler",
		"Van","Vern","Vernon","Vincent",
		"Warren","Wesley","William",
	};


	/// <summary>
	/// Girl names, used when the flag is false. Repeated entries weigh the draw the same way:
	/// "Charlotte" appears three times, and "Caroline", "Christine", "Elizabeth" and "Angelina"
	/// appear twice each.
	/// </summary>
	private static string[] girlName = {
		"Abby","Ada","Ailsa","Aimee","Alice","Alina","Allison","Amanda","Amy","Amber","Anastasia","Andrea","Angela","Angelia","Angelina","Ann","Anne","Annie","Anita","Ariel","April","Ashley","Aviva",
		"Barbara","Beata","Beatrice","Becky","Betty","Elizabeth","Blanche", "Bonnie", "Brenda",
		"Camille","Candice","Carina","Carmen","Carol","Caroline","Carry","Carrie","Cassandra","Cassie","Catherine","Cathy","Chelsea","Charlene","Caroline","Charlotte","Charlotte","Cherry","Cheryl","Chris","Christine","Kristine","Christina","Christine","Christy","Cindy","Claudia","Clement","Cloris","Connie","Constance","Cora","Corrine","Crystal",
		"Daisy","Daphne","Darcy","Debbie","Deborah","Debra","Demi","Diana","Dolores","Donna","Doris",
		"Edith","Editha","Elaine","Eleanor","Elizabeth","Ella","Ellen","Ellie","Emerald","Emily","Emma","Enid","Elsa","Erica","Estelle","Esther","Eudora","Eva","Eve",
		"Fannie","Fiona","Frances","Frederica","Frieda",
		"Gina","Angelina","Gillian","Gladys","Gloria","Grace","Greta","Gwendolyn",
		"Hannah","Helena","Hellen","Hebe","Heidi",
		"Ingrid","Ishara", "Irene", "Iris", "Ivy",
		"Jacqueline","Jamie","Jane","Janet","Jean","Jessica","Jessie","Jennifer","Jenny","Jill","Joan","Joanna","Jocelyn","Josephine","Josie","Joy","Joyce","Judith","Judy","Julia","Juliana","Julie","June",
		"Karen","Karida","Katherine","Kate","Kathy","Katrina","Kay","Kelly","Kitty",
		"Lareina","Laura","Lena", "Lydia", "Lillian", "Linda","Lisa","Liz","Lorraine","Louisa","Louise","Lucia","Lucy", "Lucine", "Lulu", "Lynn",
		"Maggie","Mamie","Manda","Mandy","Margaret","Mariah","Martha","Mary","Matilda","Maureen","Mavis","Maxine","May","Mayme","Megan","Melinda","Melissa","Melody","Mercedes","Meredith","Michelle","Milly","Miranda","Miriam","Miya","Molly","Monica",
		"Nancy","Natalie","Natasha","Nicole","Nikita","Nina",
		"Olina","Oprah",
		"Pamela","Paula","Pauline","Pearl","Peggy","Philomena","Phoebe","Phyllis","Polly","Priscilla",
		"Quentina",
		"Rachel","Rebecca","Regina","Rita","Rose","Roxanne","Ruth",
		"Sabrina","Sandra","Samantha","Sandy","Sarah","Selma","Selina","Serena","Sharon","Sheila","Shelley","Sherry","Charlotte","Shirley","Silvia","Sonia","Stacy","Stella","Stephanie","Sue","Sunny","Susan",
		"Tamara","Tammy","Tess","Teresa","Tiffany","Tina","Tracy",
		"Vanessa","Vicky","Victoria","Vivian",
		"Wanda","Wendy","Winnie",
		"Yolanda","Yvette","Yvonne",
		"Zoe"

	};
	/// <summary>
	/// Returns an entry from boyName when boy is true and from girlName otherwise. Unity's integer
	/// Random.Range excludes its upper bound, so Range(0, Length) yields 0..Length-1 and always
	/// lands on a valid index. For example, a 10-name list yields indexes 0..9. Both branches
	/// assign a name, so the empty starting value is never returned.
	/// </summary>
	public static string getRandomName(bool boy) {
		string nameTmp = string.Empty;
		if (boy) {
			int i = Random.Range(0,boyName.Length);
			nameTmp = boyName[i];
		} else {
			int i =Random.Range(0,girlName.Length);
			nameTmp =girlName[i];
		}
		return nameTmp;
	}


}
