/*
 * Buffers admin requests for one character and turns them into packets on demand. Callers fill the
 * write-only properties or call AddRepairDone. BuildPackets then lazily yields one packet per
 * pending group in a fixed order: alive, defense quest done, defense quest expired, item, recipe,
 * repair done, repair grade up, research, time machine. Each group is reset after its packet has
 * been taken.
 */
using System.Collections.Generic;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
    public class CharacterAdminCommand
    {
        /// <summary>
        /// Nullable so that null means no request; false is sent as a real Alive = false.
        /// </summary>
        private bool? _characterAlive;
        /// <summary>
        /// BuildPackets never resets this, so the last value set applies to every later repair
        /// packet.
        /// </summary>
        private bool _conditionBypassing;
        private bool _defenseQuestDone;
        private bool _defenseQuestExpired;
        private string _itemKey;
        private long _itemQuantity;
        private int _recipeDemand;
        private float _recipeExp;
        private string _recipeKey;
        private long _recipeQuantity;
        private readonly List<long> _repairDoneIds;
        private bool _repairGradeUp;
        private bool _researchClose;
        private ResearchIdType _researchId;
        private int _researchLevel;
        private bool _researchOpen;
        private int _timeMachinePoint;

        /// <summary>
        /// An empty string, zero, None or null in a field all mean that nothing is pending for that
        /// group.
        /// </summary>
        public CharacterAdminCommand(Character owner)
        {
            _characterAlive = null;
            _conditionBypassing = false;
            _defenseQuestDone = false;
            _defenseQuestExpired = false;
            _itemKey = string.Empty;
            _itemQuantity = 0L;
            _recipeDemand = 0;
            _recipeExp = 0f;
            _recipeKey = string.Empty;
            _recipeQuantity = 0L;
            _repairDoneIds = new List<long>();
            _repairGradeUp = false;
            _researchClose = false;
            _researchId = ResearchIdType.None;
            _researchLevel = 0;
            _researchOpen = false;
            _timeMachinePoint = 0;
        }

        /// <summary>
        /// Adding id 7 twice leaves a single entry, so the packet lists it once.
        /// </summary>
        public void AddRepairDone(long id)
        {
            if (!_repairDoneIds.Contains(id))
            {
                _repairDoneIds.Add(id);
            }
        }

        /// <summary>
        /// Nothing runs until enumeration, and each group is reset only when the caller asks for
        /// the next element. A consumer that stops right after a packet leaves that group pending,
        /// so the packet is sent again on the next build.
        /// </summary>
        public IEnumerable<Packet> BuildPackets()
        {
            if (_characterAlive != null)
            {
                yield return new AdminCharacterAlive()
                {
                    Alive = _characterAlive.Value
                };

                _characterAlive = null;
            }

            // Done and Expired are separate packets, so setting both sends two AdminDefenseQuest
            // packets.
            if (_defenseQuestDone)
            {
                yield return new AdminDefenseQuest()
                {
                    Done = true
                };

                _defenseQuestDone = false;
            }

            if (_defenseQuestExpired)
            {
                yield return new AdminDefenseQuest()
                {
                    Expired = _defenseQuestExpired
                };

                _defenseQuestExpired = false;
            }

            // A null, empty or whitespace key sends no item packet and leaves the quantity as it
            // was.
            if (!string.IsNullOrWhiteSpace(_itemKey))
            {
                yield return new AdminItem()
                {
                    Key = _itemKey,
                    Quantity = _itemQuantity
                };

                _itemKey = string.Empty;
                _itemQuantity = 0L;
            }

            // The recipe's demand, exp and quantity are sent only together with a non-blank key.
            if (!string.IsNullOrWhiteSpace(_recipeKey))
            {
                yield return new AdminRecipe()
                {
                    Demand = _recipeDemand,
                    Exp = _recipeExp,
                    Key = _recipeKey,
                    Quantity = _recipeQuantity
                };

                _recipeDemand = 0;
                _recipeExp = 0f;
                _recipeKey = string.Empty;
                _recipeQuantity = 0L;
            }

            // ToArray copies the ids before Clear, so the packet keeps them.
            if (_repairDoneIds.Count > 0)
            {
                yield return new AdminRepairDone()
                {
                    ConditionBypassing = _conditionBypassing,
                    InstanceIds = _repairDoneIds.ToArray()
                };

                _repairDoneIds.Clear();
            }

            if (_repairGradeUp)
            {
                yield return new AdminRepairGradeUp()
                {
                    ConditionBypassing = _conditionBypassing
                };

                _repairGradeUp = false;
            }

            // Open, Close and Level are sent only with an id other than None.
            if (_researchId != ResearchIdType.None)
            {
                yield return new AdminResearch()
                {
                    Close = _researchClose,
                    Id = _researchId,
                    Level = _researchLevel,
                    Open = _researchOpen
                };

                _researchClose = false;
                _researchId = ResearchIdType.None;
                _researchLevel = 0;
                _researchOpen = false;
            }

            // Any non-zero point value is sent, negative values included.
            if (_timeMachinePoint != 0)
            {
                yield return new AdminTimeMachine()
                {
                    Point = _timeMachinePoint
                };

                _timeMachinePoint = 0;
            }
        }

        public bool? CharacterAlive
        {
            set
            {
                _characterAlive = value;
            }
        }

        public bool ConditionBypassing
        {
            set
            {
                _conditionBypassing = value;
            }
        }

        public bool DefenseQuestDone
        {
            set
            {
                _defenseQuestDone = value;
            }
        }

        public bool DefenseQuestExpired
        {
            set
            {
                _defenseQuestExpired = value;
            }
        }

        public string ItemKey
        {
            set
            {
                _itemKey = value;
            }
        }

        public long ItemQuantity
        {
            set
            {
                _itemQuantity = value;
            }
        }

        public int RecipeDemand
        {
            set
            {
                _recipeDemand = value;
            }
        }

        public float RecipeExp
        {
            set
            {
                _recipeExp = value;
            }
        }

        public string RecipeKey
        {
            set
            {
                _recipeKey = value;
            }
        }

        public long RecipeQuantity
        {
            set
            {
                _recipeQuantity = value;
            }
        }

        public bool RepairGradeUp
        {
            set
            {
                _repairGradeUp = value;
            }
        }

        public bool ResearchClose
        {
            set
            {
                _researchClose = value;
            }
        }

        public ResearchIdType ResearchId
        {
            set
            {
                _researchId = value;
            }
        }

        public int ResearchLevel
        {
            set
            {
                _researchLevel = value;
            }
        }

        public bool ResearchOpen
        {
            set
            {
                _researchOpen = value;
            }
        }

        public int TimeMachinePoint
        {
            set
            {
                _timeMachinePoint = value;
            }
        }
    }
}
