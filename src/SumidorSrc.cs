// inimigo melhor preparado - sumidor
public class SumidorSrc : InimigoAdvSrc {
}
