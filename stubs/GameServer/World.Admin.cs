// Stand-in for the game's server: the admin requests, each setting what it names.
using System;
using System.Linq;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace GameServer
{
    public partial class World
    {
        ReplyPacket OnAdminCharacterAlive(AdminCharacterAlive p)
        {
            _me.Record.Alive = p.Alive;
            return new AdminCharacterAliveReply { CharacterDataRecord = _me.Record, DefenseQuestDataRecords = _me.DefenseQuests.ToArray(), ServantDataRecords = _me.Servants.ToArray() };
        }

        ReplyPacket OnAdminDefenseQuest(AdminDefenseQuest p)
        {
            // Done ends the running quest as its own end does; Expired only runs its time out.
            if (!Edit(_me.DefenseQuests, t => !t.Complete, (ref DefenseQuestDataRecord t) =>
                {
                    if (p.Expired)
                        t.DoneTime = DateTime.UtcNow;
                }))
                return null;
            var quests = p.Done ? FinishDefenseQuest() : _me.DefenseQuests.ToArray();
            var recipes = p.Done ? _me.Recipes.ToArray() : new RecipeDataRecord[0];
            return new AdminDefenseQuestReply { CharacterDataRecord = _me.Record, DefenseQuestDataRecords = quests, RecipeDataRecords = recipes, ServantDataRecords = _me.Servants.ToArray(), StageDataRecord = _me.Stage };
        }

        ReplyPacket OnAdminItem(AdminItem p)
        {
            if (!Edit(_me.Items, t => t.Key == p.Key, (ref ItemDataRecord t) => t.Quantity = p.Quantity))
                return null;
            return new AdminItemReply { CharacterInstanceId = _me.Record.InstanceId, ItemDataRecords = _me.Items.ToArray(), StageDataRecord = _me.Stage };
        }

        ReplyPacket OnAdminRecipe(AdminRecipe p)
        {
            if (!Edit(_me.Recipes, t => t.Key == p.Key, (ref RecipeDataRecord t) => { t.Demand = p.Demand; t.Exp = p.Exp; }))
                return null;
            // The quantity is that of the recipe's product.
            var product = _me.Recipes.First(t => t.Key == p.Key).ResultItemKey;
            Edit(_me.Items, t => t.Key == product, (ref ItemDataRecord t) => t.Quantity = p.Quantity);
            return new AdminRecipeReply
            {
                CharacterInstanceId = _me.Record.InstanceId, ItemDataRecords = _me.Items.ToArray(), ItemPriceDataRecords = _me.ItemPrices.ToArray(),
                RecipeDataRecords = _me.Recipes.ToArray(), RecipeLevelDataRecords = _me.RecipeLevels.ToArray(), StageDataRecord = _me.Stage
            };
        }

        ReplyPacket OnAdminRepairDone(AdminRepairDone p)
        {
            var done = _me.Repairs.Where(t => p.InstanceIds.Contains(t.InstanceId) && t.Step == QuestStepType.Move).ToArray();
            // Unless bypassed, each order's objects must be held.
            if (done.Length < p.InstanceIds.Length || !p.ConditionBypassing &&
                done.Any(r => _me.Items.Where(t => t.Key == r.ObjectKey && t.Level >= r.ObjectLevel).Sum(t => t.Quantity) < r.ObjectQuantity))
                return null;
            for (var i = 0; i < done.Length; i++)
            {
                done[i].Step = QuestStepType.Reward;
                _me.TimeMachine.TimeMachinePoint += done[i].RewardPoint;
                _me.TimeMachine.RepairExp += done[i].Exp;
            }
            _me.Repairs.RemoveAll(t => p.InstanceIds.Contains(t.InstanceId));
            return new AdminRepairDoneReply
            {
                CharacterInstanceId = _me.Record.InstanceId, DefenseQuestDataRecords = _me.DefenseQuests.ToArray(), ItemDataRecords = _me.Items.ToArray(),
                RepairDataRecords = done, TimeMachineDataRecord = _me.TimeMachine
            };
        }

        ReplyPacket OnAdminRepairGradeUp(AdminRepairGradeUp p)
        {
            // Grade 1 is the top; unless bypassed, the repair exp must be full.
            if (_me.TimeMachine.RepairGrade <= 1 || !p.ConditionBypassing && _me.TimeMachine.RepairExp < _me.TimeMachine.MaxRepairExp)
                return null;
            _me.TimeMachine.RepairGrade--;
            _me.TimeMachine.RepairExp = 0;
            return new AdminRepairGradeUpReply { CharacterInstanceId = _me.Record.InstanceId, RepairDataRecords = _me.Repairs.ToArray(), TimeMachineDataRecord = _me.TimeMachine };
        }

        ReplyPacket OnAdminResearch(AdminResearch p)
        {
            var ids = _me.Research.Ids.ToList();
            var levels = _me.Research.Levels.ToList();
            var index = ids.IndexOf(p.Id);
            if (p.Close && index >= 0)
            {
                ids.RemoveAt(index);
                levels.RemoveAt(index);
            }
            else if (p.Open && index < 0)
            {
                ids.Add(p.Id);
                levels.Add(Math.Max(p.Level, 1));
            }
            else if (p.Level > 0 && index >= 0)
            {
                levels[index] = p.Level;
            }
            _me.Research.Ids = ids.ToArray();
            _me.Research.Levels = levels.ToArray();
            return new AdminResearchReply { CharacterInstanceId = _me.Record.InstanceId, ResearchDataRecord = _me.Research, StageDataRecord = _me.Stage };
        }

        ReplyPacket OnAdminTimeMachine(AdminTimeMachine p)
        {
            _me.TimeMachine.TimeMachinePoint += p.Point;
            _me.Record.Win |= _me.TimeMachine.TimeMachinePoint >= _me.TimeMachine.MaxTimeMachinePoint;
            return new AdminTimeMachineReply { CharacterDataRecord = _me.Record, DefenseQuestDataRecords = _me.DefenseQuests.ToArray(), TimeMachineDataRecord = _me.TimeMachine };
        }
    }
}
