/*
 * Contract for a poker client: poll for incoming actions, send actions, and disconnect.
 */
using UnityEngine;

namespace ZBTexasPoker {
	abstract public class AbstractTexasPokerClient  {

		abstract public TexasPokerAction getAction();

		abstract public void sendAction(TexasPokerAction action);

		abstract public void disConnect();
	}	
}
