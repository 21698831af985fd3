/*
 * Checks that WindLoadViewModel works out peak velocity pressure and wall zone pressures when it
 * is built and again after each input change. WindLoad holds six chart series: indices 0 to 4 are
 * q_p curves over height, one per terrain category, and index 5 is a marker for the current
 * height. Points reads a series by casting its Values to ObservableCollection<ObservablePoint>, so
 * it throws if the view model uses another collection type.
 */
using System.Collections.ObjectModel;
using System.Linq;
using LiveChartsCore.Defaults;
using WeldeFen.Windload.Frontend.ViewModels;
using Xunit;

namespace WeldeFen.Windload.Tests
{
    public class WindLoadViewModelTests
    {
        private static ObservablePoint[] Points(WindLoadViewModel vm, int series)
        {
            return ((ObservableCollection<ObservablePoint>)vm.WindLoad[series].Values).ToArray();
        }

        /// <summary>
        /// The marker traces an L: from (0, h) across to (q_p, h), then down to (q_p, 0), with q_p
        /// in kN/m2 on X.
        /// </summary>
        private static void AssertMarker(WindLoadViewModel vm, double height)
        {
            var marker = Points(vm, 5);
            Assert.Equal(3, marker.Length);
            Assert.Equal(new double?[] { 0, vm.Q_p, vm.Q_p }, marker.Select(p => p.X));
            Assert.Equal(new double?[] { height, height, 0 }, marker.Select(p => p.Y));
        }

        [Fact]
        public void NewScreen_ShowsFirstResult()
        {
            var vm = new WindLoadViewModel();

            Assert.Equal(new[] { "Zero", "I", "II", "III", "IV" }, vm.TerrainCategories);
            // Starting inputs: h = 10 m, category II, 50 years -> q_p = 648.88 N/m2 (see WindloadParametersTests).
            Assert.Equal(0.64888, vm.Q_p, 4);
            AssertMarker(vm, 10);

            // Each curve is q_p [kN/m2] over height, one per category in enum order; point 20 is z = 10 m.
            Assert.Equal(6, vm.WindLoad.Length);
            for (int i = 0; i < 5; i++)
            {
                // The backend profile has 300 points at z = i/2 m, from 0 to 149.5, so point 20
                // sits at 10 m.
                Assert.Equal(300, Points(vm, i).Length);
                Assert.Equal(10, Points(vm, i)[20].Y);
            }
            Assert.Equal(0.64888, Points(vm, 2)[20].X.Value, 4);
            Assert.Equal(0.32441, Points(vm, 4)[20].X.Value, 4);

            // d = 10, b = 20, h = 10: e = 20 >= d; area 10 m2, c_pi+ 0.2, c_pi- -0.3.
            Assert.Equal(4, vm.WallPressures.ALenght, 9);
            Assert.Equal(6, vm.WallPressures.BLenght, 9);
            Assert.Equal(0, vm.WallPressures.CLenght, 9);
            // For A, -1.4 is c_pe,10 of -1.2 minus c_pi+ of 0.2. For D, 1.1 is 0.8 minus c_pi- of
            // -0.3.
            Assert.Equal(-1.4 * 0.648875, vm.WallPressures.APressure, 1e-5);
            Assert.Equal(1.1 * 0.648875, vm.WallPressures.DPressure, 1e-5);
        }

        [Fact]
        public void EveryInput_Recomputes()
        {
            var vm = new WindLoadViewModel();

            // Index 4 is category IV in the order shown above.
            vm.TerrainCategoryIndex = 4;
            Assert.Equal(0.32441, vm.Q_p, 4);
            AssertMarker(vm, 10);
            Assert.Equal(-1.4 * 0.324411, vm.WallPressures.APressure, 1e-5);

            // IV, z = 20: c_r = 0.234329 ln 20 = 0.701986, v_m = 14.7501, I_v = 0.333619 -> q_p = 453.53 N/m2.
            vm.Height = 20;
            Assert.Equal(0.45353, vm.Q_p, 4);
            AssertMarker(vm, 20);
            Assert.Equal(-1.4 * 0.453531, vm.WallPressures.APressure, 1e-5);

            // With d = 30 greater than e = 20, A = e/5 = 4, B = 4e/5 = 16 and C = 30 - 20 = 10.
            vm.WindWardLenght = 30;
            Assert.Equal(new[] { 4.0, 16, 10 },
                new[] { vm.WallPressures.ALenght, vm.WallPressures.BLenght, vm.WallPressures.CLenght });

            // At area 1, A uses c_pe,1 of -1.4, and -1.4 - 0.2 gives -1.6.
            vm.Area = 1;
            Assert.Equal(-1.6 * 0.453531, vm.WallPressures.APressure, 1e-5);

            // At area 1, D uses c_pe,1 of 1.0, and 1.0 - (-0.5) gives 1.5.
            vm.C_Pi_Minus = -0.5;
            Assert.Equal(1.5 * 0.453531, vm.WallPressures.DPressure, 1e-5);

            // With c_pi+ at 0, A is just its c_pe,1 of -1.4.
            vm.C_Pi_Plus = 0;
            Assert.Equal(-1.4 * 0.453531, vm.WallPressures.APressure, 1e-5);

            // e = min(10, 2*20) = 10 is less than d = 30, so A = 2, B = 8 and C = 30 - 10 = 20.
            vm.PerpToWindLenght = 10;
            Assert.Equal(new[] { 2.0, 8, 20 },
                new[] { vm.WallPressures.ALenght, vm.WallPressures.BLenght, vm.WallPressures.CLenght });

            // A design life over 50 years redraws the curves with c_prob = 1.05: II at z = 10 gives 695.43 N/m2.
            Assert.Equal(0.64888, Points(vm, 2)[20].X.Value, 4);
            // Raising the design life also rebuilds the category curves, not only Q_p.
            vm.DesignLife = 100;
            Assert.Equal(0.69543, Points(vm, 2)[20].X.Value, 4);
        }
    }
}
