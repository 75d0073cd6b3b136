using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;

/// <summary>
/// Checks the shipped data files against the Schemas types and the behaviour names BehaviorManager knows.
/// </summary>
public class SchemasTests {

	/// <summary>
	/// The build copies src/Resources to the test output folder as Resources.
	/// </summary>
	static string[] XmlFiles(string folder) {
		return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "XML", folder), "*.xml");
	}

	static T Load<T>(string file) {
		using (StringReader reader = new StringReader(File.ReadAllText(file))) {
			return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
		}
	}

	[Fact]
	public void ShippedXmlDeserializesIntoItsType() {
		string[] aircraft = XmlFiles("AircraftDefinitions");
		string[] behaviors = XmlFiles("ComplexBehaviors");
		Assert.NotEmpty(aircraft);
		Assert.NotEmpty(behaviors);
		foreach (string file in aircraft) {
			Schemas.AircraftDefinitionType definition = Load<Schemas.AircraftDefinitionType>(file);
			// Airplane loads the definition by the AircraftModelType name.
			Assert.True(Enum.IsDefined(typeof(Schemas.AircraftModelType), Path.GetFileNameWithoutExtension(file)), file);
			Assert.NotEmpty(definition.SeatRowSets);
			Assert.NotEmpty(definition.FloorLevelExits);
		}
		foreach (string file in behaviors) {
			Assert.Equal(Path.GetFileNameWithoutExtension(file), Load<Schemas.ComplexBehaviorType>(file).Name);
		}
	}

	[Fact]
	public void ComplexBehaviorsNameOnlyRegisteredBehaviors() {
		List<Schemas.ComplexBehaviorType> complex = XmlFiles("ComplexBehaviors").Select(f => Load<Schemas.ComplexBehaviorType>(f)).ToList();
		HashSet<string> known = new HashSet<string>(BehaviorManager.atomicBehaviorsForAllCharacters
			.Concat(BehaviorManager.atomicBehaviorsForAICharacters)
			.Concat(BehaviorManager.atomicBehaviorsForPassengerCharacters)
			.Concat(BehaviorManager.atomicBehaviorsForCrewCharacters));
		// A complex name equal to an atomic one would attach two components.
		Assert.Empty(complex.Where(c => known.Contains(c.Name)).Select(c => c.Name));
		known.UnionWith(complex.Select(c => c.Name));
		List<string> unknown = new List<string>();
		foreach (Schemas.ComplexBehaviorType behavior in complex) {
			IEnumerable<Schemas.PersonBehaviorType> subBehaviors = behavior is Schemas.SequenceBehaviorType
				? ((Schemas.SequenceBehaviorType)behavior).Step.Select(s => s.SubBehavior)
				: ((Schemas.ChoiceBehaviorType)behavior).Choice.Select(c => c.SubBehavior);
			foreach (Schemas.PersonBehaviorType sub in subBehaviors) {
				if (!known.Contains(sub.Name)) {
					unknown.Add(behavior.Name + ": " + sub.Name);
				}
			}
		}
		Assert.Empty(unknown);
	}
}
