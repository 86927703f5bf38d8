/*
 * Holds an option's Greeks, implied volatility, theoretical price and put-call-parity underlying
 * price as bindable values. Each setter goes through UpdateProperty so bound views see changes.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionGreekLetters : BindableBase
    {
        // Delta，表示期权价格对标的资产价格的敏感度，即标的资产价格变动1元时，期权价格的变动幅度。
        private double _Delta = double.NaN;
        // Theta，表示期权价格对时间的敏感度，即随着期权到期时间的缩短，期权价格的变动幅度。
        private double _Theta = double.NaN;
        // Gamma，表示Delta对标的资产价格的敏感度，即标的资产价格变动1元时，Delta的变动幅度。
        private double _Gamma = double.NaN;
        // Rho，表示期权价格对无风险利率的敏感度，即无风险利率变动1%时，期权价格的变动幅度。
        private double _Rho = double.NaN;
        /// <summary>
        /// Vega and the fields below also start at NaN, so a value never set reads as NaN rather
        /// than 0.
        /// </summary>
        private double _Vega = double.NaN;
        private double _ImpliedVolatility = double.NaN;
        private double _UnderlyingPriceFromPutCallParity = double.NaN;
        private double _TheoryPrice = double.NaN;

        /// <summary>
        /// Every property here is a plain pass-through to UpdateProperty, with no validation or
        /// derived values.
        /// </summary>
        public double Delta { get => _Delta; set => UpdateProperty(ref _Delta, value); }
        public double Theta { get => _Theta; set => UpdateProperty(ref _Theta, value); }
        public double Vega { get => _Vega; set => UpdateProperty(ref _Vega, value); }
        public double Gamma { get => _Gamma; set => UpdateProperty(ref _Gamma, value); }
        public double Rho { get => _Rho; set => UpdateProperty(ref _Rho, value); }
        public double ImpliedVolatility { get => _ImpliedVolatility; set => UpdateProperty(ref _ImpliedVolatility, value); }
        public double UnderlyingPriceFromPutCallParity { get => _UnderlyingPriceFromPutCallParity; set => UpdateProperty(ref _UnderlyingPriceFromPutCallParity, value); }

        public double TheoryPrice { get => _TheoryPrice; set => UpdateProperty(ref _TheoryPrice, value); }
    }
}
