// inimigo melhor preparado - protegido
public class ProtegidoSrc : InimigoAdvSrc {
}
