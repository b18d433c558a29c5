using GamesHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class DateOfBirthTests : Engine
    {
        [Fact]
        public void TypedBirthDateIsMaskedAsDayMonthYear()
        {
            var scene = new SceneBuilder();
            GameObject field = scene.Root("DobField", typeof(InputField), typeof(CreateValidDOb));
            scene.Finish();
            Run(0.1f);

            field.GetComponent<InputField>().Type("1203");
            Assert.Equal("12/03", field.GetComponent<CreateValidDOb>().outputText.text);
            field.GetComponent<InputField>().Type("12031990");
            Assert.Equal("12/03/1990", field.GetComponent<CreateValidDOb>().outputText.text);
        }

        [Fact]
        public void DayListFollowsTheChosenMonthAndLeapYear()
        {
            var scene = new SceneBuilder();
            GameObject picker = scene.Root("DobPicker", typeof(DateManager));
            scene.Finish();
            Run(0.1f);
            DateManager dates = picker.GetComponent<DateManager>();

            dates.monthField.value = 1;
            dates.yearField.value = dates.yearField.options.FindIndex(o => int.Parse(o.text) % 4 == 0);
            dates.OnValueChange();
            Assert.Equal(29, dates.dateField.options.Count);

            dates.monthField.value = 3;
            dates.OnValueChange();
            Assert.Equal(30, dates.dateField.options.Count);
        }
    }
}
