/*
 * Builds a list of possible piece layouts for one puzzle and hands out one at random. Start parses
 * the distributions XML, keeping only nodes whose objective_type equals puzzleName, then tags the
 * object as a puzzle and hides the objective. While parsing, each matching node also writes its
 * scale and spawn position onto an Auto3DPuzzleObjective on the same object, if there is one.
 * Begin and End show and hide the objective, and NotifyDeactivationAndSolved sends every
 * configured message. Start must have run before GetRandomPiecesDistribution, which reads the
 * parsed array.
 */
using UnityEngine;
using System.Collections;

//
// This class is used a the root in a puzzle
// of Auto3DTargets
//
[System.Serializable]
public class Auto3DPuzzleController : MonoBehaviour
{
      /// <summary>
      /// Resource path handed to XMLParser.Parse; it is shared by every puzzle, and each puzzle
      /// filters the entries by its own name.
      /// </summary>
      private static string XMLFile = "XML/targets_distributions";
      public bool resolved;
      public Transform alignSpot;
      public GameObject objective;
      public string puzzleName;
      private Hashtable[] possiblePiecesDistributions;
      /// <summary>
      /// Counted separately while parsing and used as the exclusive upper bound when picking a
      /// distribution; it equals the array length after Start.
      /// </summary>
      private int possiblePiecesDistributionsCount;
      public CustomTarget[] messagesOnPuzzleSolved;
      
      public Auto3DPuzzleController() {}
      
      public virtual void Start()
      {
            // Parsing happens once per instance, so any later edits to puzzleName do not reload
            // the distributions.
            possiblePiecesDistributions = (Hashtable[])ParseXML();
            gameObject.tag = GameTags.Puzzle;
            objective.SetActive(false);
      }
      
      public virtual void Begin()
      {
            objective.SetActive(true);
      }
      
      public virtual void End()
      {
            objective.SetActive(false);
      }
      
      public virtual void Resolved()
      {
            resolved = true;
      }
      
      public virtual void SendResolvedMessage() {}
      
      public virtual void NotifyDeactivationAndSolved()
      {
            foreach (CustomTarget target in messagesOnPuzzleSolved) target.Send();
      }
      
      public virtual Hashtable GetRandomPiecesDistribution()
      {
            // The int overload of Random.Range excludes its maximum, so with 3 distributions ri is
            // 0, 1 or 2; at least one matching node must have been parsed for the index to be
            // valid.
            int ri = UnityEngine.Random.Range(0, possiblePiecesDistributionsCount);
            return possiblePiecesDistributions[ri];
      }
      
      public virtual System.Array ParseXML()
      {
            string _name = null;
            Vector3 _pos = Vector3.zero;
            System.Collections.IEnumerator _parser = XMLParser.Parse(XMLFile);
            System.Xml.XmlNode _node = null;
            System.Xml.XmlAttributeCollection _attributes = null;
            UnityScript.Lang.Array _distributions = new UnityScript.Lang.Array();
            while (_parser.MoveNext())
            {
                  // A fresh table is made on every pass so that each stored distribution keeps its
                  // own piece map.
                  Hashtable _pieces = new Hashtable();
                  _node = (System.Xml.XmlNode)_parser.Current;
                  // Each node must carry an objective_type attribute; nodes for other puzzles are
                  // skipped without being stored.
                  if (puzzleName == _node.Attributes["objective_type"].Value)
                  {
                        Auto3DPuzzleObjective _objective = gameObject.GetComponent<Auto3DPuzzleObjective>();
                        // If several nodes match, each one overwrites the objective's scale and
                        // spawn position, so the last matching node wins.
                        if (_objective)
                        {
                              _objective.auto3DScale = UnityScript.Lang.UnityBuiltins.parseFloat(_node.Attributes["scale"].Value);
                              _objective.spawnPosition.x = UnityScript.Lang.UnityBuiltins.parseFloat(_node.Attributes["location_x"].Value);
                              _objective.spawnPosition.y = UnityScript.Lang.UnityBuiltins.parseFloat(_node.Attributes["location_y"].Value);
                              _objective.spawnPosition.z = UnityScript.Lang.UnityBuiltins.parseFloat(_node.Attributes["location_z"].Value);
                        }
                        foreach (System.Xml.XmlNode _child in _node.ChildNodes)
                        {
                              _attributes = _child.Attributes;
                              // Each child node needs name, x, y and z attributes; the name
                              // becomes the key that locates that piece's position.
                              _name = _attributes["name"].Value;
                              _pos.x = UnityScript.Lang.UnityBuiltins.parseFloat(_attributes["x"].Value);
                              _pos.y = UnityScript.Lang.UnityBuiltins.parseFloat(_attributes["y"].Value);
                              _pos.z = UnityScript.Lang.UnityBuiltins.parseFloat(_attributes["z"].Value);
                              // The Vector3 is a struct, so boxing it into the table stores a
                              // copy, and reusing _pos for the next child does not change earlier
                              // entries; Hashtable.Add throws if two children share a name.
                              _pieces.Add(_name, _pos);
                        }
                        _distributions.Push(_pieces);
                        possiblePiecesDistributionsCount++;
                  }
            }
            // Converts the collected tables into a Hashtable array, which Start casts back to
            // Hashtable[].
            return _distributions.ToBuiltin(typeof(Hashtable));
      }
}
